/*
 * Sends a session start or end analytics event. CreateRequestData puts a JSON snapshot of the
 * PlayerData singleton, tagged with the local user ID, into an AnaliticsEventsData body. The
 * snapshot is one flat object wrapped under "StartEndSession". It holds fixed fields, then one
 * property per entry in four int dictionaries, one per researched tech and, when present, the last
 * purchase. Building it can change PlayerData, since a missing purchase list is created on the
 * spot. The reply gets only the base checks.
 */
using Newtonsoft.Json.Linq;
using System.Linq;

public class SessionStartEndRequest : BaseRequest
{
	public SessionStartEndRequest()
		: base("analytic/event/send")
	{ }

	protected override BaseRequestData CreateRequestData()
	{
		return new AnaliticsEventsData
		{
			UserId = CharpSingleton<PlayerData>.Instance.LocalUserID,
			Data = SerializeDataField()
		};
	}

	protected override void OnResponceDataRecieved(string json)
	{
		base.OnResponceDataRecieved(json);

		if(HasError)
			return;
	}

	/// <summary>
	/// Property names must be unique across the whole object: JObject.Add throws ArgumentException
	/// on a repeated name, which aborts the request build.
	/// </summary>
	private string SerializeDataField()
	{
		JObject newObject = new JObject();

		newObject.Add("RegistrationTimeStamp", CharpSingleton<PlayerData>.Instance.RegistrationTimeStamp);
		newObject.Add("LastSessionTimeStamp", CharpSingleton<PlayerData>.Instance.LastSessionTimeStamp);
		newObject.Add("SessionStartTimeStamp", CharpSingleton<PlayerData>.Instance.SessionStartTimeStamp);
		newObject.Add("SessionEndTimeStamp", CharpSingleton<PlayerData>.Instance.SessionEndTimeStamp);
		newObject.Add("DeviceType", CharpSingleton<PlayerData>.Instance.DeviceType.ToString());
		newObject.Add("DeviceModel", CharpSingleton<PlayerData>.Instance.DeviceModel);
		newObject.Add("GoogleUserID", CharpSingleton<PlayerData>.Instance.GoogleUserID);
		newObject.Add("TimeStamp", CharpSingleton<PlayerData>.Instance.TimeStamp);
		newObject.Add("HCBalance", CharpSingleton<PlayerData>.Instance.HCBalance);

		newObject.Add("NumberOfTechnologiesPurchased", CharpSingleton<PlayerData>.Instance.NumberOfTechnologiesPurchased);
		newObject.Add("TotalKnowledgeSpent", CharpSingleton<PlayerData>.Instance.TotalKnowledgeSpent);

		newObject.Add("BoughtCasinoShare", CharpSingleton<PlayerData>.Instance.BoughtCasinoShare);
		newObject.Add("BoughtCasinoRelic", CharpSingleton<PlayerData>.Instance.BoughtCasinoRelic);
		newObject.Add("BoughtCraftWorkbench", CharpSingleton<PlayerData>.Instance.BoughtCraftWorkbench);
		newObject.Add("BoughtCraftWorkshop", CharpSingleton<PlayerData>.Instance.BoughtCraftWorkshop);
		newObject.Add("HCExpedition", CharpSingleton<PlayerData>.Instance.HCExpedition);
		newObject.Add("HCPB", CharpSingleton<PlayerData>.Instance.HCPB);
		newObject.Add("HCRespec", CharpSingleton<PlayerData>.Instance.HCRespec);
		newObject.Add("HCRansom", CharpSingleton<PlayerData>.Instance.HCRansom);
		newObject.Add("HCTech", CharpSingleton<PlayerData>.Instance.HCTech);
		newObject.Add("HCCopper", CharpSingleton<PlayerData>.Instance.HCCopper);
		newObject.Add("HCIron", CharpSingleton<PlayerData>.Instance.HCIron);
		newObject.Add("HCCoal", CharpSingleton<PlayerData>.Instance.HCCoal);
		newObject.Add("HCGold", CharpSingleton<PlayerData>.Instance.HCGold);
		newObject.Add("HCTin", CharpSingleton<PlayerData>.Instance.HCTin);

		newObject.Add("Prestige", CharpSingleton<PlayerData>.Instance.Prestige);

		// Dictionary keys become property names beside the fixed fields. A building, facility or
		// resource key that matches another key, or a fixed name such as "Prestige", would throw.
		AddPropertiesFormDictionary(newObject, CharpSingleton<PlayerData>.Instance.BoughtBuildings);
		AddPropertiesFormDictionary(newObject, CharpSingleton<PlayerData>.Instance.BoughtFacilities);
		AddPropertiesFormDictionary(newObject, CharpSingleton<PlayerData>.Instance.CurrentRawResources);
		AddPropertiesFormDictionary(newObject, CharpSingleton<PlayerData>.Instance.CurrentCraftedResources);
		
		foreach (string techName in CharpSingleton<PlayerData>.Instance.ResearchedTechs)
		{
			// Each researched tech appears as a flag, e.g. a tech named X adds "X": 1; techs not
			// researched are absent.
			newObject.Add(new JProperty(techName, 1));
		}

		// The five LIAP properties appear only when a last purchase is recorded, so consumers must
		// treat them as optional.
		if (CharpSingleton<PlayerData>.Instance.LastIApPurchase != null)
		{
			newObject.Add(new JProperty("LIAPPrice", CharpSingleton<PlayerData>.Instance.LastIApPurchase.BundleCost));
			newObject.Add(new JProperty("LIAPCount", CharpSingleton<PlayerData>.Instance.LastIApPurchase.AdRevenue));
			newObject.Add(new JProperty("LIAPResourceType", CharpSingleton<PlayerData>.Instance.LastIApPurchase.ResourceType));
			newObject.Add(new JProperty("LIAPBuyTime", CharpSingleton<PlayerData>.Instance.LastIApPurchase.BuyTime));
			newObject.Add(new JProperty("LIAPBundleID", CharpSingleton<PlayerData>.Instance.LastIApPurchase.BundleID));
		}

		// Created and left on PlayerData, so IAPCount reports 0 instead of failing on a null list.
		if (CharpSingleton<PlayerData>.Instance.iApPurchaseAmount == null)
			CharpSingleton<PlayerData>.Instance.iApPurchaseAmount = new System.Collections.Generic.List<IApPurchaseData>();
		newObject.Add(new JProperty("IAPCount", CharpSingleton<PlayerData>.Instance.iApPurchaseAmount.Count));

		JObject jobj = new JObject();
		// The outer key names the event kind on the shared analytics endpoint; QuestsEventsRequest
		// posts there too, under its own wrapper key.
		jobj.Add("StartEndSession", newObject);

		return jobj.ToString();
	}

	/// <summary>
	/// Copies each key and int value as a top-level property of jObject; an empty dictionary adds
	/// nothing.
	/// </summary>
	private void AddPropertiesFormDictionary( JObject jObject, System.Collections.Generic.Dictionary<string, int> data)
	{
		foreach (System.Collections.Generic.KeyValuePair<string, int> item in data)
		{
			jObject.Add(new JProperty(item.Key, item.Value));
		}
	}
}
