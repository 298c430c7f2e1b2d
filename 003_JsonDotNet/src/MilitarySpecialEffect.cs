using System.Collections.Generic;

/// <summary>
/// A special effect of a military unit in battle (see MilitarySpecialEffectsFabric). Each round
/// every unit of a stack steps the effect once; ProcessResults merges those results into one.
/// </summary>
public abstract class MilitarySpecialEffect
{
	public enum MilitaryEffectType
	{
		reload,
		berserk,
		firedamage,
		healer,
		disobey,
		block
	}

	public class MilitaryEffectResult
	{
		public MilitaryEffectType EffectType;
		public float Value;
		/// <summary>
		/// Localization key of the battle log line; empty for none.
		/// </summary>
		public string Text;
	}

	public class MilitaryEffectResultFail : MilitaryEffectResult { }

	public class MilitaryEffectResultSucces : MilitaryEffectResult { }

	protected MilitarySpecialEffect(float param)
	{
		Param = param;
	}

	public float Param { get; private set; }

	public virtual void OnStepStart(int round)
	{
	}

	public abstract MilitaryEffectResult GetEffectResult();

	/// <summary>
	/// One result for the whole stack: the values summed, under the first result's type and text.
	/// </summary>
	public virtual MilitaryEffectResult ProcessResults(List<MilitaryEffectResult> results)
	{
		if (results.Count == 0)
			return null;

		var merged = new MilitaryEffectResult { EffectType = results[0].EffectType, Text = results[0].Text };
		foreach (var result in results)
			merged.Value += result.Value;
		return merged;
	}
}
