/*
 * Gathers the player's owned items into lists and maps for server sync, and records purchase and
 * offer revenue in PlayerData. Each lookup takes definitions from a keeper singleton filtered by a
 * tag, asks InventoryBridge for the owned count of each, and keeps owned ones keyed by the id
 * after RemoveExclamationMark. The two revenue methods build an IApPurchaseData record, append it
 * to PlayerData's purchase list and mark it as the latest purchase.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This class used for collect current state of SaveData for server syncronization
/// </summary>
public static class GameDataCollectionService
{
	/// <summary>
	/// Tags are compared with case-sensitive string Equals, so they must match the data's spelling
	/// and case exactly.
	/// </summary>
	private static string techModificationType = "TechGetted";
	private static string buildingModificationType = "BuildingGetted";
	private static string rawResourcesType = "Raw";
	private static string craftedResourcesType = "craft";

	public static List<string> GetAllResearchedTechs ()
	{
		List<string> getted = new List<string>();
		List<Modification> exrt = CharpSingleton<ModificationsKeeper>.Instance.FindAllFor(techs => techs.ModificationType.Equals(techModificationType));
		foreach (var item in exrt)
		{
				var value = CharpSingleton<InventoryBridge>.Instance.GetCountOf (item.Id);
				// Unlike the dictionary helpers, this keeps any nonzero count, negative included,
				// and returns ids without amounts.
				if(value != 0)
						getted.Add (item.Id.RemoveExclamationMark() );
		}
		return getted;
	}

	public static Dictionary<string, int> GetBoughtBuildings ()
	{
		return GetModificationsDictionary (buildingModificationType);
	}

	public static Dictionary<string, int> GetBoughtFacilities ()
	{
		return GetModificationsDictionary ("FacilitiesGetted");
	}

	public static Dictionary<string, int> GetCurrentRawRecources ()
	{
		return GetResourcesDictionary (rawResourcesType);
	}
	
	public static Dictionary<string, int> GetCurrentCraftRecources ()
	{
		return GetResourcesDictionary (craftedResourcesType);
	}

	public static void AddIApPurchase (Effect buyEffect, PurchaseProduct product)
	{
		IApPurchaseData data = new IApPurchaseData ();
		// The effect's target amount is stored as AdRevenue and its target id as ResourceType;
		// OfferRevenue stays zero for store purchases.
		data.AdRevenue = buyEffect.TargetAmount;
		data.OfferRevenue = 0f;
		data.ResourceType = buyEffect.TargetId;
		data.BundleCost = (float)product.Price;
		// DateTime.ToString uses the current culture, so the stored text's format depends on the
		// device locale.
		data.BuyTime = System.DateTime.Now.ToString ();
		data.BundleID = product.StoreId;

		// The same object goes into the history list and LastIApPurchase, so a change made through
		// one shows through the other.
		CharpSingleton<PlayerData>.Instance.iApPurchaseAmount.Add (data);
		CharpSingleton<PlayerData>.Instance.LastIApPurchase = data;

		CharpSingleton<PlayerData>.Instance.CurrencySpent += data.BundleCost;
	}

	public static void AddOfferRevenue (string resourceType, float ammount)
	{
		IApPurchaseData data = new IApPurchaseData ();
		data.AdRevenue = 0;
		data.OfferRevenue = ammount;
		data.ResourceType = resourceType;
		data.BundleCost = 0;
		data.BuyTime = System.DateTime.Now.ToString ();
		data.BundleID = string.Empty;

		CharpSingleton<PlayerData>.Instance.iApPurchaseAmount.Add (data);
		CharpSingleton<PlayerData>.Instance.LastIApPurchase = data;

		// BundleCost is zero here, so CurrencySpent is left unchanged and only OfferRevenue
		// records the offer.
		CharpSingleton<PlayerData>.Instance.CurrencySpent += data.BundleCost;
	}

	/// <summary>
	/// Gets the goole plus.
	/// </summary>
	/// <returns>The goole plus id.</returns>
	public static string GetGooglePlusID ()
	{
		if (Social.localUser.authenticated && Social.localUser != null) {
			return Social.localUser.id;
		} else {
			return "none";
		}
	}

	private static Dictionary<string, int> GetModificationsDictionary(string modifType)
	{
		Dictionary<string, int> getted = new Dictionary<string, int> ();
		List<Modification> exrt = CharpSingleton<ModificationsKeeper>.Instance.FindAllFor(itms => itms.ModificationType.Equals(modifType));
		foreach (var item in exrt)
		{
				var val = (int)CharpSingleton<InventoryBridge>.Instance.GetCountOf(item.Id);
				// The check runs on the value after the int cast; Dictionary.Add throws if two
				// items give the same key after RemoveExclamationMark.
				if(val > 0)
				getted.Add (item.Id.RemoveExclamationMark(),val);
		}
		return getted;
	}

	private static Dictionary<string, int> GetResourcesDictionary(string modifType)
	{
		Dictionary<string, int> getted = new Dictionary<string, int> ();
		// Resources are selected by their DebugDescription text, such as "Raw" or "craft", rather
		// than by a type field.
		List<Resource> exrt = CharpSingleton<ResourcesKeeper>.Instance.FindAllFor(itms => itms.DebugDescription.Equals(modifType));
		foreach (var item in exrt)
		{
				var val = (int)CharpSingleton<InventoryBridge>.Instance.GetCountOf(item.Id);
				if(val > 0)
					getted.Add (item.Id.RemoveExclamationMark(),val);
		}
		return getted;
	}
}
