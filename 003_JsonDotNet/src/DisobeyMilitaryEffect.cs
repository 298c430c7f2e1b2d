/// <summary>
/// Reports the unit's disobedience each round, its parameter per unit.
/// </summary>
public class DisobeyMilitaryEffect : MilitarySpecialEffect
{
	public DisobeyMilitaryEffect(float param) : base(param)
	{
	}

	public override MilitaryEffectResult GetEffectResult()
	{
		return new MilitaryEffectResultSucces { EffectType = MilitaryEffectType.disobey, Value = Param, Text = "Disobey" };
	}
}
