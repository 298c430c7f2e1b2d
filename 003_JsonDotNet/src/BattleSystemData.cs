/// <summary>
/// Plain holder for damage and health values of a player and an enemy.
/// </summary>
public class BattleSystemData
{
    public float enemyDamage;
    public float playerDamage;
    public float playeHealth;
    public float enemyHealth;
}
