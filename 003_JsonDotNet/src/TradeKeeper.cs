public sealed class TradeKeeper : Keeper<TradeKeeper, TradeRatio>
{
	public string DebugDescription;

	/// <summary>
	/// How much of buyId one sellId brings; a row written the other way round counts inverted, and
	/// an unknown pair trades nothing.
	/// </summary>
	public float GetTradeRatio(string buyId, string sellId)
	{
		foreach (var ratio in this)
		{
			if (ratio.BuyId == buyId && ratio.SellId == sellId)
				return ratio.Ratio;
		}
		foreach (var ratio in this)
		{
			if (ratio.BuyId == sellId && ratio.SellId == buyId && ratio.Ratio != 0)
				return 1 / ratio.Ratio;
		}
		return 0;
	}

	/// <summary>
	/// How much of the resource a train brings per minute.
	/// </summary>
	public float GetTrainTradeRatio(string resourceId)
	{
		var ratio = GetAllById("train").Find(r => r.BuyId == resourceId);
		return ratio == null ? 0 : ratio.Ratio;
	}
}
