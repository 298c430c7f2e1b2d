/// <summary>
/// Heals the player's troops by its parameter each round, per unit.
/// </summary>
public class HealerEffect : MilitarySpecialEffect
{
	public HealerEffect(float param) : base(param)
	{
	}

	public override MilitaryEffectResult GetEffectResult()
	{
		return new MilitaryEffectResultSucces { EffectType = MilitaryEffectType.healer, Value = Param, Text = "Healer" };
	}
}
