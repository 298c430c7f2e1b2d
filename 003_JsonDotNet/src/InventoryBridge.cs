/*
 * Forwards inventory operations to the InventoryKeeper singleton and layers game reactions on top
 * of additions. An addition first updates the keeper, then tracks knowledge spent, fires tracking
 * events, notifies quest button listeners and plays a diamond sound, in that order. Lookups,
 * enumeration, max counts and JSON saving pass straight through. Activating a modification also
 * triggers the matching modification's effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;

public class InventoryBridge : CharpSingleton<InventoryBridge>, IEnumerable<InventoryItem>
{
	private bool isFountainBuy;

	public event Action clearInventoryKeepersEvent; 

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public Action PossibleQuestButtonChange { get; set; }

	public bool IsFountainBuy
	{
		get
		{
			// True once the inventory holds any "!fountain" item.
			return Instance.GetCountOf("!fountain") > 0;
		}
		set
		{
			if (value)
			{
				isFountainBuy = value;
			}
		}
	}

	public KeeperItemEvent OnAddItem
	{
		get { return InventoryKeeper.Instance.OnAddItem; }
	}

	public KeeperItemEvent OnBoughtItem
	{
		get { return InventoryKeeper.Instance.OnBoughtItem; }
	}

	public KeeperItemEvent OnDeleteItem
	{
		get { return InventoryKeeper.Instance.OnDeleteItem; }
	}

	public void BeginUpdate()
	{
		InventoryKeeper.Instance.BeginUpdate();
	}

	public void EndUpdate()
	{
		InventoryKeeper.Instance.EndUpdate();
	}

	/// <summary>
	/// The keeper is updated before the checks, so they see the count after this addition; a
	/// negative count here also counts as spending.
	/// </summary>
	public void AddToInventory(string id, float count = 1, List<DateTime> expirationDates = null)
	{
		InventoryKeeper.Instance.Add(id, count, expirationDates);

		CheckSpentKnowledge(id, count);
		CheckAnaliticsEvents(id);
		CheckQuestTabButtonName(id);
		CheckDiamondBuy(id, count);
	}
	
	/// <summary>
	/// If the keeper already returns an item for this id, nothing is added and no checks run.
	/// </summary>
	public void AddToInventoryIfNotExist(string id, float count, List<DateTime> expirationDates = null)
	{
		InventoryItem item = InventoryKeeper.Instance.GetById(id);
		if (item == null)
		{
			InventoryKeeper.Instance.Add(id, count, expirationDates);

			CheckSpentKnowledge(id, count);
			CheckAnaliticsEvents(id);
			CheckQuestTabButtonName(id);
			CheckDiamondBuy(id, count);
		}
	}
	/// <summary>
	/// Implemented as a negative add that bypasses the checks, so removals made here are not
	/// counted in TotalKnowledgeSpent or tracking.
	/// </summary>
	public void Remove(string id, float count)
	{
		InventoryKeeper.Instance.Add(id, -count, null);
	}

	public void Clear()
	{
		InventoryKeeper.Instance.Clear();
		if (clearInventoryKeepersEvent != null)
		{
			clearInventoryKeepersEvent();
		}
	}

	public void AddMaxCount(string itemId, float count, bool isBonusCall = false)
	{
		InventoryKeeper.Instance.AddMaxCount(itemId, count, isBonusCall);
	}

	public void RecalculateMaxCount(string itemId)
	{
		InventoryKeeper.Instance.recalculateMaxCount(itemId);
	}

	/// <summary>
	/// Ids get a leading "!" unless they contain one anywhere, e.g. "fountain" becomes "!fountain".
	/// Deactivating something not currently active does nothing; otherwise the keeper flag and the
	/// modification's effect change together, and any exception is logged and swallowed.
	/// </summary>
	public void SetActive(string modificationId, bool active)
	{
        string key = modificationId;

	    if (!key.Contains("!"))
	    {
	        key = "!" + key;
	    }

        if (IsActive(key) || active)
		{
		    try
		    {
		        InventoryKeeper.Instance.SetActive(key, active);
		        var modification = ModificationsKeeper.Instance.GetById(key);
		        if (modification != null)
		            modification.TryDoActiveEffect(active);
		    }
		    catch (Exception e)
		    {
		        Debug.LogErrorFormat("Exception in activation: modificationId={0}, active={1}", modificationId, active);
		        Debug.LogException(e);
		    }
		}
	}

	public float GetCountOf(string id)
	{
		return InventoryKeeper.Instance.GetCountOf(id);
	}

	public List<KeyValuePair<InventoryItem, Modification>> GetCollectedModificators()
	{
		return InventoryKeeper.Instance.GetCollectedModificators();
	}

	public List<Modification> GetCollectedModificatorsForEffect(string effectId)
	{
		return InventoryKeeper.Instance.GetCollectedModificatorsForEffect(effectId);
	}

	public void SaveFromFile(string json)
	{
		InventoryKeeper.Instance.LoadFromJson(json);
		InventoryKeeper.Instance.SelfSave();
	}

	public void SelfSave()
	{
		InventoryKeeper.Instance.SelfSave();
	}

	public string SaveDataToJson()
	{
		string json = InventoryKeeper.Instance.SaveDataToJson();
		return json;
	}

	public string SaveDataToJson(string data)
	{
		string json = InventoryKeeper.Instance.SaveDataToJson();
		return json;
	}

	public bool IsActive(string id)
	{
		return InventoryKeeper.Instance.IsActive(id);
	}

	public InventoryItem GetById(string id)
	{
		return InventoryKeeper.Instance.GetById(id);
	}

	public IEnumerator<InventoryItem> GetEnumerator()
	{
		return InventoryKeeper.Instance.GetEnumerator();
	}

	public float GetCountOfByTag(string tag)
	{
		return InventoryKeeper.Instance.GetCountOfByTag(tag);
	}

	public List<InventoryItem> GetAllByTag(string tag)
	{
		return InventoryKeeper.Instance.GetAllByTag(tag);
	}

	public float GetMaxCountOf(string id)
	{
		return InventoryKeeper.Instance.GetMaxCountOf(id);
	}

	/// <summary>
	/// Each quest whose effect results satisfy CanUse and that is not yet listed is reported
	/// through AddQuestCompleteEvent; if CompletedQuests is null, nothing is reported.
	/// </summary>
	public void CheckCompletedQuests()
	{
		var quests = ModificationsKeeper.Instance.GetByModificationType("Quests");

		for (int i = 0; i < quests.Count; i++)
		{
			if (quests[i].CanUse(quests[i].GetEffectResults()))
			{
				if (PlayerData.Instance.CompletedQuests != null &&
				    !PlayerData.Instance.CompletedQuests.Contains(quests[i].Id))
				{
					PlayerData.Instance.AddQuestCompleteEvent(quests[i].Id);
				}
			}
		}
	}

	public void ValidateMaxCounts()
	{
		InventoryKeeper.Instance.ValidateMaxCounts();
		// After validation a negative "legacy" count is reset to 200.
		if (GetCountOf("legacy") < 0)
		{
			GetById("legacy").Count = 200;
		}
	}

	/// <summary>
	/// Counts are read after the add, so equality marks the add that reached that exact total: from
	/// 0, adding 1 house fires BoughtFirstHouse, but adding 2 at once skips it.
	/// </summary>
	private void CheckAnaliticsEvents(string id)
	{
		if (id.Equals("!house") && InventoryKeeper.Instance.GetCountOf("!house") == 1)
		{
			Tracking.Instance.BoughtFirstHouse();
		}
		else if (id.Equals("!library") && InventoryKeeper.Instance.GetCountOf("!library") == 1)
		{
			Tracking.Instance.BoughtFirstLibrary();
		}
		else if (id.Equals("!library") && InventoryKeeper.Instance.GetCountOf("!library") == 5)
		{
			Tracking.Instance.BoughtFifthLibrary();
		}
	}

	/// <summary>
	/// PossibleQuestButtonChange listeners are invoked only for "!library" or "!castle" additions.
	/// </summary>
	private void CheckQuestTabButtonName(string id)
	{
		if (id.Equals("!library") || id.Equals("!castle"))
		{
			if (PossibleQuestButtonChange != null)
			{
				PossibleQuestButtonChange();
			}
		}
	}

	/// <summary>
	/// count is negative here, so subtracting it raises the total: count -30 adds 30 to
	/// TotalKnowledgeSpent.
	/// </summary>
	private void CheckSpentKnowledge(string id, float count)
	{
		if (id == "knowledge" && count < 0)
		{
			PlayerData.Instance.TotalKnowledgeSpent -= count;
		}
	}

    private void CheckDiamondBuy(string id, float count)
    {
        if (id.Equals("diamond"))
        {
            UnitySingleton<AppAudioSource>.Instance.PlayDiamondSound();
        }
    }
}
