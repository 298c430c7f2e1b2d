/*
 * Fills the shop's three content panels with items built from modifications. OnEnable loads the
 * item template once, and it must have run before SelectTab. SelectTab hides the previous panel,
 * maps id 0, 1 or 2 to the boost, diamond or sales panel and its modification type, collects
 * localized entries, then clears that panel and instantiates one template per entry not already in
 * BoughtOffers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemsPanel : MonoBehaviour {
	
	private GameObject _itemTemplate;
	
	[SerializeField]
	private Transform _boostContentPanel;
	[SerializeField]
	private Transform _diamondContentPanel;
	[SerializeField]
	private Transform _salesContentPanel;

	private Transform _selectedTab;
	
	public class BoostsItemData {
		public string desc;
		public Modification Modification;
	}
	
	public void OnEnable() {
		if(_itemTemplate == null) {
			_itemTemplate = ResLoader.Load<GameObject>("GUI/Templates/shopItemTemplate");
		}
	}
	
	public void SelectTab(int id) {
		List<BoostsItemData> freeBoosts = null;

		if(_selectedTab != null) {
			_selectedTab.gameObject.SetActive(false);
		}

		switch(id) {
		case 0:
			_selectedTab = _boostContentPanel;
			freeBoosts = GetItemsDate("BoostTab_boost");
			break;
		case 1:
			_selectedTab = _diamondContentPanel;
			freeBoosts = GetItemsDate("BoostTab_diamonds");
			break;
		case 2:
			_selectedTab = _salesContentPanel;
			freeBoosts = GetItemsDate("BoostTab_sales");
			break;
		}
		_selectedTab.gameObject.SetActive(true);
		FillBoostsList(freeBoosts);
	}
	
	private List<BoostsItemData> GetItemsDate(string modificationType) {
		List<BoostsItemData> data = new List<BoostsItemData>();
		List<Modification> modifications = CharpSingleton<ModificationsKeeper>.Instance.GetByModificationType(modificationType);
		foreach(Modification md in modifications) {
			// Ids containing "!" are left out of the shop.
			if(!md.Id.Contains("!")) {
				BoostsItemData newItem = new BoostsItemData();
				newItem.desc = CharpSingleton<LocalizationKeeper>.Instance.Localize(md.DescriptionLocId);
				newItem.Modification = md;

				data.Add(newItem);
			}
		}
		
		return data;
	}

	private void FillBoostsList(List<BoostsItemData> data) {
		// Destroy takes effect at the end of the frame, so old children still exist while the new
		// ones are added.
		CleanRoot();
		for(int i = 0; i < data.Count; i++) {
			if(!CharpSingleton<PlayerData>.Instance.BoughtOffers.Contains(data[i].Modification.Id)) {
				GameObject go = Instantiate<GameObject>(_itemTemplate);
				ModificationWindowTabItem item = go.GetComponent<ModificationWindowTabItem>();
				item.SetDescription(data[i].desc);
				item.SetModification(data[i].Modification);
				// worldPositionStays false keeps the template's local layout under the panel.
				go.transform.SetParent(_selectedTab, false);
				go.SetActive(true);
			}
		}
	}
	
	private void CleanRoot() {
		foreach(Transform child in _selectedTab) {
			Destroy(child.gameObject);
		}
	}	
}
