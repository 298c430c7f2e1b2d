/// <summary>
/// Adds its parameter to the player's damage each round, per unit.
/// </summary>
public class BerserkEffect : MilitarySpecialEffect
{
	public BerserkEffect(float param) : base(param)
	{
	}

	public override MilitaryEffectResult GetEffectResult()
	{
		return new MilitaryEffectResultSucces { EffectType = MilitaryEffectType.berserk, Value = Param, Text = "Berserk" };
	}
}
