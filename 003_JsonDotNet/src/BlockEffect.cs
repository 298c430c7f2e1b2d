/// <summary>
/// Blocks its parameter of the enemy's damage each round, per unit.
/// </summary>
public class BlockEffect : MilitarySpecialEffect
{
	public BlockEffect(float param) : base(param)
	{
	}

	public override MilitaryEffectResult GetEffectResult()
	{
		return new MilitaryEffectResultSucces { EffectType = MilitaryEffectType.block, Value = Param, Text = "Block" };
	}
}
