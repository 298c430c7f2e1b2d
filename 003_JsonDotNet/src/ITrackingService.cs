/// <summary>
/// Tracking hooks. Only Purchase takes arguments, amount and currency, both as strings.
/// </summary>
public interface ITrackingService
{
	void SendTutorialEvent();

	void FacebookConnect();

	void FacebookFriendInvite();

	void Played15m();

	void Played3Days();

	void Purchase(string amount, string currency);

	void FacebookShareEvent();
}
