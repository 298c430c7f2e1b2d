using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What one Effect does: "Add" (and "Boost") adds TargetAmount, "Inc" adds TargetAmount percent
/// (Mul), "Equal" sets a goal count (CurrentCount), any other ResultType is a formula over inventory
/// counts whose result is added. Add and Mul scale with the owned count; CalculateAddResult is Add
/// raised by Mul percent.
/// </summary>
public class EffectResult
{
	public string TargetId;
	public string Attribute;
	public float Add;
	public float Mul;
	public float CurrentCount;
	public List<string> TargetEvents;
	public List<DateTime> ExpirationDates;

	public EffectResult(Effect effect)
	{
		TargetId = effect.TargetId;
		Attribute = effect.TargetAttribute;
		TargetEvents = (effect.TargetEvent ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(e => e.Trim()).Where(e => e.Length > 0).ToList();

		switch (effect.ResultType)
		{
			case Constants.addOperation:
			case Constants.boostOperation:
				Add = effect.TargetAmount;
				break;
			case Constants.incOperation:
				Mul = effect.TargetAmount;
				break;
			case Constants.equalOperation:
				CurrentCount = effect.TargetAmount;
				break;
			default:
				Add = new KeeperMathParser().GetResultForEffect(effect);
				break;
		}

		// One expiration date stands for one unit of a timed bonus.
		ExpirationDates = new List<DateTime>();
		if (effect.Duration > 0)
		{
			var expiration = DateTime.Now.AddSeconds(effect.Duration);
			for (int i = 0; i < Math.Max(1, (int)Add); i++)
				ExpirationDates.Add(expiration);
		}
	}

	private EffectResult(EffectResult other)
	{
		TargetId = other.TargetId;
		Attribute = other.Attribute;
		Add = other.Add;
		Mul = other.Mul;
		CurrentCount = other.CurrentCount;
		TargetEvents = new List<string>(other.TargetEvents);
		ExpirationDates = new List<DateTime>(other.ExpirationDates);
	}

	public EffectResult Copy()
	{
		return new EffectResult(this);
	}

	public bool isConsumption
	{
		get { return Add < 0; }
	}

	public float CalculateAddResult()
	{
		return Add * (1 + Mul * 0.01f);
	}

	/// <summary>
	/// Mul percent of the target's clean maximum: the max-count increase of an "Inc" effect.
	/// </summary>
	public float CalculateMulResult()
	{
		return CharpSingleton<InventoryKeeper>.Instance.GetClearMaxCountOf(TargetId) * Mul * 0.01f;
	}
}
