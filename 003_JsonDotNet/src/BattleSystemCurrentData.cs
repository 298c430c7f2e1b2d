/// <summary>
/// Holds both sides' running power, armor and health totals during one battle.
/// </summary>
public class BattleSystemCurrentData
{
	public float PlayerPower { get; set; }

	public float EnemyPower { get; set; }

	public float PlayerArmor { get; set; }

	public float EnemyArmor { get; set; }

	public float PlayerHealth { get; set; }

	public float EnemyHealth { get; set; }
}
