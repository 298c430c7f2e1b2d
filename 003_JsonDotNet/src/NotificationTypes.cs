/// <summary>
/// Local notification ids.
/// </summary>
public enum NotificationTypes
{
	AllResourcesFull = 1,
	TradeTrainReady = 2,
	ReturnToGame = 3
}
