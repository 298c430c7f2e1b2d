using System.Collections.Generic;

/// <summary>
/// The results of a group of effects. Combining merges results with the same target and attribute
/// by summing their Add and Mul.
/// </summary>
public class EffectResults
{
	public readonly List<EffectResult> Results = new List<EffectResult>();

	public EffectResults()
	{
	}

	public EffectResults(List<Effect> effects)
	{
		foreach (var effect in effects)
			Results.Add(new EffectResult(effect));
	}

	public int Count
	{
		get { return Results.Count; }
	}

	public EffectResult this[int index]
	{
		get { return Results[index]; }
	}

	public EffectResult findEffect(string targetId, string attribute)
	{
		return Results.Find(r => r.TargetId == targetId && r.Attribute == attribute);
	}

	/// <summary>
	/// Scales by the owned count; with onlyProduction set, only positive results are scaled.
	/// </summary>
	public void Multyply(float addFactor, bool addOnlyProduction, float mulFactor, bool mulOnlyProduction)
	{
		foreach (var result in Results)
		{
			if (!addOnlyProduction || result.Add > 0)
				result.Add *= addFactor;
			if (!mulOnlyProduction || result.Add > 0)
				result.Mul *= mulFactor;
		}
	}

	private void Combine(EffectResult other)
	{
		var same = findEffect(other.TargetId, other.Attribute);
		if (same == null)
		{
			Results.Add(other.Copy());
			return;
		}

		same.Add += other.Add;
		same.Mul += other.Mul;
		same.CurrentCount += other.CurrentCount;
		same.TargetEvents.AddRange(other.TargetEvents);
		same.ExpirationDates.AddRange(other.ExpirationDates);
	}

	public void CombineEffectResults(EffectResults other)
	{
		foreach (var result in other.Results)
			Combine(result);
	}

	public void CombineNonConsumptionEffects(EffectResults other)
	{
		foreach (var result in other.Results)
		{
			if (!result.isConsumption)
				Combine(result);
		}
	}

	public void CombineConsumptionEffects(EffectResults other)
	{
		foreach (var result in other.Results)
		{
			if (result.isConsumption)
				Combine(result);
		}
	}

	/// <summary>
	/// The global bonus (the count of "!global") raises production by that many percent.
	/// </summary>
	public void integrateGlobal(float globalCount)
	{
		foreach (var result in Results)
		{
			if (result.Add > 0)
				result.Mul += globalCount;
		}
	}

	/// <summary>
	/// Subtracts consumption from production of the same resource; the bonus percent raises only
	/// the production.
	/// </summary>
	public void IntegrateConsumption(EffectResults consumption)
	{
		foreach (var used in consumption.Results)
		{
			var produced = findEffect(used.TargetId, used.Attribute);
			if (produced == null)
			{
				Results.Add(used.Copy());
				continue;
			}

			var bonus = 1 + produced.Mul * 0.01f;
			produced.Add = (produced.CalculateAddResult() + used.CalculateAddResult()) / bonus;
		}
	}
}
