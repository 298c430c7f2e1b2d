using System.Collections.Generic;

/// <summary>
/// The enemy troops of a battle, with their counts, and the coins won by beating them.
/// </summary>
public class CollectedBattleInfo
{
	public readonly Dictionary<MilitaryUnit, int> Units = new Dictionary<MilitaryUnit, int>();
	public float Reward;
}
