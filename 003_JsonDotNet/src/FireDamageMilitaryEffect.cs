/// <summary>
/// Adds its parameter as fire damage to the player's damage each round, per unit.
/// </summary>
public class FireDamageMilitaryEffect : MilitarySpecialEffect
{
	public FireDamageMilitaryEffect(float param) : base(param)
	{
	}

	public override MilitaryEffectResult GetEffectResult()
	{
		return new MilitaryEffectResultSucces { EffectType = MilitaryEffectType.firedamage, Value = Param, Text = "FireDamage" };
	}
}
