/*
 * Tab window that shows population count and maximum in its info label. It refreshes whenever the
 * inventory adds or deletes an item and uses jobs_info as its info text key.
 */
using UnityEngine;

public class JobsWindow : ModificationWindowBehaviour 
{
	public TabInfoLabel tabInfoLabel;

	private readonly string _populationMedIconPath = "Icons/Resource Icons med/icon_population_med";

	private void Start()
	{
		UpdateText();

		CharpSingleton<InventoryBridge>.Instance.OnAddItem.AddListener(OnUpdate);
		CharpSingleton<InventoryBridge>.Instance.OnDeleteItem.AddListener(OnUpdate);
	}

	public void OnDestroy()
	{
		// Removes the listeners added in Start so the singleton's events stop calling this window
		// after it is destroyed.
		CharpSingleton<InventoryBridge>.Instance.OnAddItem.RemoveListener(OnUpdate);
		CharpSingleton<InventoryBridge>.Instance.OnDeleteItem.RemoveListener(OnUpdate);	
	}

	private void OnUpdate(KeeperItem arg0)
	{
		UpdateText();
	}

	private void UpdateText()
	{
		var item = CharpSingleton<InventoryBridge>.Instance.GetById("population");
		var sprite = ResLoader.Load<Sprite>(_populationMedIconPath);
		// Without a population item, the description is localized with 0 and 0.
		if (item == null)
		{
			tabInfoLabel.Set(sprite, CharpSingleton<LocalizationKeeper>.Instance.Localize("PopulationDescription", 0, 0));
		}
		else
		{
			tabInfoLabel.Set(sprite, CharpSingleton<LocalizationKeeper>.Instance.Localize("PopulationDescription", item.Count, item.MaxCount));
		}
	}

	protected override string GetTextId()
	{
		return "jobs_info";
	}
}
