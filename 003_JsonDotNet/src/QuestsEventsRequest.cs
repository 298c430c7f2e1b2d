/*
 * Reports one quest event to the analytics endpoint. The constructor keeps the quest id and event
 * type. CreateRequestData wraps these, plus a few current progress counters, as JSON in an
 * AnaliticsEventsData body tagged with the local user ID.
 */
using Newtonsoft.Json.Linq;
using System;

public class QuestsEventsRequest : BaseRequest
{
	private string questId;
	private string questEventType;

	public QuestsEventsRequest(string id, string eventType)
		: base("analytic/event/send")
	{
		questId = id;
		questEventType = eventType;
	}

	protected override BaseRequestData CreateRequestData()
	{
		return new AnaliticsEventsData
		{
			UserId = CharpSingleton<PlayerData>.Instance.LocalUserID,
			Data = SerializedDataString()
		};
	}

	protected override void OnResponceDataRecieved(string json)
	{
		base.OnResponceDataRecieved(json);

		if (HasError)
			return;
	}

	/// <summary>
	/// Builds {"QuestCompleted": {...}}. The returned text is serialized again inside the request
	/// JSON, so it travels as an escaped string. TimeStamp is local time in the current culture's
	/// format.
	/// </summary>
	private string SerializedDataString()
	{
		JObject newObject = new JObject();

		newObject.Add("EventDescription", questId);
		newObject.Add("EventType", questEventType);
		newObject.Add("TimeStamp", DateTime.Now.ToString());
		newObject.Add("LibraryLevel", CharpSingleton<InventoryBridge>.Instance.GetCountOf("!library"));
		newObject.Add("TechnologyLevel", CharpSingleton<PlayerData>.Instance.ResearchedTechs.Count);
		newObject.Add("KnowledgeSpentOnScience", CharpSingleton<InventoryBridge>.Instance.GetCountOf("!Science"));
		newObject.Add("KnowledgeSpentOnMilitary", CharpSingleton<InventoryBridge>.Instance.GetCountOf("!Military"));
		newObject.Add("KnowledgeSpentOnEconomy", CharpSingleton<InventoryBridge>.Instance.GetCountOf("!Economy"));

		JObject jobj = new JObject();
		jobj.Add("QuestCompleted", newObject);

		return jobj.ToString();
	}
}
