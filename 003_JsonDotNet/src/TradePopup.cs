/*
 * Trade popup where the player picks a resource to sell and one to buy from two picker scroll
 * lists, enters an amount, and trades through Trader. The sell list decides which buy items exist,
 * so a change of sell resource is flagged and handled on the next Update. Every frame, the input
 * is clamped to what is owned and to ship cargo, and the buy amount, icons and supplies/crew costs
 * are recalculated. The popup closes after a successful trade or on Escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Picker;
using UnityEngine;
using UnityEngine.UI;

public class TradePopup : BasePopup {
	public PickerScrollRect SellResourceDropdown;
	public PickerScrollRect BuyResoirceDropdown;

	public Transform SellResourceDropdownContent;
	public Transform BuyResoirceDropdownContent;		

	public Text AmountToBuy;
	public Text AmountToSell;
	public InputField AmountInput;
	public Text TradeRatio;
	public Text SuppliesCost;
	public Text CrewCost;

	[SerializeField] private Image buyResIcon = null;
	[SerializeField] private Image sellResIcon = null;

	public GameObject ScrollItemPrefab;
	/// <summary>
	/// Guards UpdateDropdowns against nested calls, for example when picker callbacks fire during a
	/// rebuild.
	/// </summary>
	private bool _updatingDropdowns = false;
	/// <summary>
	/// Set by ToSellSelected and consumed once in the next Update, so the buy list is rebuilt at
	/// most once per frame.
	/// </summary>
	private bool _needUpdate = false;
	private string _sellId;
	private string _buyId;
	/// <summary>
	/// Pool of buy entries created so far. UpdateItemsToBuy reactivates these and does not destroy
	/// them.
	/// </summary>
	private List<ResourceToTrade> _buyResourcesList = new List<ResourceToTrade>();

	/// <summary>
	/// Label format when enough of a resource is held; subclasses can override it.
	/// </summary>
	protected virtual string _countLabelFormat
	{
		get { return "{0}/{1}"; }
	}

	
	/// <summary>
	/// Same layout, but the held amount is tinted to show that it is short.
	/// </summary>
	protected virtual string _countNotEnoughLabelFormat
	{
		get { return "<color=#7E939EFF>{0}</color>/{1}"; }
	}

	/// <summary>
	/// The sell list is built first because that sets _sellId, and the buy list is queried for that
	/// sell resource.
	/// </summary>
	private void Start () {
		AmountToBuy.text = string.Empty;
		AmountInput.text = string.Empty;
		UpdateItemsToSell();
		CreateItemsToBuy();
	}

	private void Update () {
		if (_needUpdate) {
			UpdateDropdowns();
			_needUpdate = false;
		}

		// Runs every frame, so the labels and the clamped amount track inventory changes without
		// any input event.
		InputUpdated();

		if (Input.GetKeyUp(KeyCode.Escape)) {
			Close();
		}
	}

	void UpdateDropdowns() {
		if (_updatingDropdowns) return;

		_updatingDropdowns = true;
		UpdateItemsToBuy();
		TradeRatio.text = GetTradeRatio().ToString();
		UpdateDropdownsValues();
		_updatingDropdowns = false;
	}

	void UpdateDropdownsValues() {
	}

	/// <summary>
	/// Initial build: destroys any buy entries and creates one per item that can be bought for
	/// _sellId. It scrolls the picker to the current buy id. If that id is not among the items, it
	/// falls back to the first one (null if there are none).
	/// </summary>
	private void CreateItemsToBuy() {
		var allItems = UnitySingleton<Trader>.Instance.GetShipItemsToBuy(_sellId);

		ClearTransform(BuyResoirceDropdownContent);
        if (string.IsNullOrEmpty(_buyId)) {
            _buyId = allItems.FirstOrDefault();
        }
        GameObject currentObject = null;
		foreach (var item in allItems) {
            var go = CreateItem(BuyResoirceDropdownContent, item);
            if (item == _buyId) {
                currentObject = go;
            }
			_buyResourcesList.Add(go.GetComponent<ResourceToTrade>());
		}
		BuyResoirceDropdown.UpdateLayout();
        if (currentObject != null) {
            BuyResoirceDropdown.ScrollTo(currentObject.GetComponent<PickerItem>(), true);
        } else {
            _buyId = allItems.FirstOrDefault();
        }
    }

	/// <summary>
	/// Rebuild after the sell resource changes. All entries are hidden, then every item still
	/// offered is reactivated from the pool or created if new. The picker scrolls to the kept
	/// selection, or _buyId falls back to the first item.
	/// </summary>
	private void UpdateItemsToBuy() {
		HideItems(BuyResoirceDropdownContent);
		var allItems = UnitySingleton<Trader>.Instance.GetShipItemsToBuy(_sellId);

        if (string.IsNullOrEmpty(_buyId)) {
            _buyId = allItems.FirstOrDefault();
        }

        GameObject currentObject = null;

		foreach (var item in allItems) {
			var created = false;
			foreach (var res in _buyResourcesList) {
                if (item == _buyId && item == res.ResourceID) {
                    currentObject = res.gameObject;
                }
                if (item == res.ResourceID) {
					res.gameObject.SetActive(true);
					created = true;
				}
			}
			if (!created) {
				var go = CreateItem(BuyResoirceDropdownContent, item);
				_buyResourcesList.Add(go.GetComponent<ResourceToTrade>());
                if (item == _buyId) {
                    currentObject = go;
                }
            }
		}
		BuyResoirceDropdown.UpdateLayout();
	    if (currentObject != null) {
	        BuyResoirceDropdown.ScrollTo(currentObject.GetComponent<PickerItem>(), true);
	    } else {
	        _buyId = allItems.FirstOrDefault();
	    }
	}

	private void HideItems(Transform parent) {
		foreach (Transform child in parent) {
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Instantiates a picker entry under the given content and sets its ResourceToTrade from the
	/// resource id.
	/// </summary>
	private GameObject CreateItem(Transform parent, string text) {
		var go = Instantiate(ScrollItemPrefab);
		go.transform.SetParent(parent);
		var script = go.GetComponent<ResourceToTrade>();
		script.Set(text);
		return go;
	}

	/// <summary>
	/// Destroys and recreates the sell entries. It defaults the selection to the first item only
	/// while none is set, so a selection made earlier is kept.
	/// </summary>
	private void UpdateItemsToSell() {
		var allItems = UnitySingleton<Trader>.Instance.GetItemsToSell();
		ClearTransform(SellResourceDropdownContent);
        if (string.IsNullOrEmpty(_sellId)) {
            _sellId = allItems.FirstOrDefault();
        }
        foreach (var item in allItems) {
			CreateItem(SellResourceDropdownContent, item);
		}
		SellResourceDropdown.UpdateLayout();
	}

	/// <summary>
	/// Shows a hint when the clamped amount is 0, for example on empty or unparseable input. The
	/// popup closes only if TradeShip reports success.
	/// </summary>
	public void TradeClick() {
		var sellId = GetSellId();
		var buyId = GetBuyId();

		if (GetAmountToSell() == 0) {
			var popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
			popup.SetText("Provide amount to sell");
		} else if (UnitySingleton<Trader>.Instance.TradeShip(sellId, buyId, GetAmountToSell())) {
			Close();
		}
	}

	private void ClearTransform(Transform transform) {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
	}

	private string GetBuyId()
	{
		return _buyId;
	}

	private string GetSellId() {
		return _sellId;
	}

	/// <summary>
	/// Fills the input with the largest tradeable amount, the smaller of the owned count and the
	/// ship's max cargo; for example, owning 120 with cargo 200 gives 120.00.
	/// </summary>
	public void MaxButtonClick() {
		var count = InventoryBridge.Instance.GetCountOf(GetSellId());
		var maxCargo = UnitySingleton<Trader>.Instance.GetShipsMaxCargo();
		AmountInput.text = Mathf.Min(count, maxCargo).ToString("F");
		InputUpdated();
	}

	/// <summary>
	/// Only records the buy id; the list does not need rebuilding, and the ratio and labels catch
	/// up in the next Update.
	/// </summary>
	public void ToBuySelected() {
		if (BuyResoirceDropdown.GetSelectedItem() != null) {
			_buyId = BuyResoirceDropdown.GetSelectedItem().GetComponent<ResourceToTrade>().ResourceID;
		}
	}

	public void ToSellSelected() {
		if (SellResourceDropdown.GetSelectedItem() != null) {
			var sellId = SellResourceDropdown.GetSelectedItem().GetComponent<ResourceToTrade>().ResourceID;
			// A rebuild is queued only when the sell resource actually changes, not when the same
			// one is selected again.
			if (_sellId != sellId) {
				_sellId = sellId;
				_needUpdate = true;
			}
		}
    }

    

	public void InputUpdated() {
		var sellAmount = GetAmountToSell();
		// The buy amount is the ratio times the clamped sell amount; for example, a ratio of 0.5
		// with 40 to sell shows 20.00.
		var buyAmount = GetTradeRatio()*sellAmount;
		AmountToBuy.text = buyAmount.ToString("F");

		var sellId = GetSellId();
		var buyId = GetBuyId();

		if (!string.IsNullOrEmpty(sellId)) {
			var sellRes = ResourcesKeeper.Instance.GetById(sellId);
			sellResIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("big_" + sellRes.IconId, false);
		}
		if (!string.IsNullOrEmpty(buyId)) {
			var buyRes = ResourcesKeeper.Instance.GetById(buyId);
			buyResIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("big_" + buyRes.IconId, false);
		}

		// Writes the clamped amount back each frame, so values above what is owned or above cargo
		// are replaced by the limit.
		AmountInput.text = sellAmount.ToString();
		FormatResCounts(SuppliesCost, InventoryBridge.Instance.GetCountOf("supplies"), UnitySingleton<Trader>.Instance.GetShipmentCost());
		FormatResCounts(CrewCost, InventoryBridge.Instance.GetCountOf("!sailor"), UnitySingleton<Trader>.Instance.GetCrew());
	}

	/// <summary>
	/// Shows "held/needed", switching to the tinted format when held is below needed; for example,
	/// 3 supplies against a cost of 5 gives a tinted "3/5".
	/// </summary>
	private void FormatResCounts(Text label, float resCount, float maxCount) {
		var format = _countLabelFormat;
		if (resCount < maxCount) {
			format = _countNotEnoughLabelFormat;
		}
		label.text = string.Format(format, resCount, maxCount);
	}

	private float GetTradeRatio() {
		return UnitySingleton<Trader>.Instance.GetTradeRatioForShip(GetSellId(), GetBuyId());
	}

	/// <summary>
	/// Parses the entered text (culture-dependent float parsing) and clamps it to the owned count
	/// and the ship's max cargo. For example, "500" with 120 owned and a cargo of 200 gives 120.
	/// Text that does not parse gives 0.
	/// </summary>
	private float GetAmountToSell() {
		float amount = 0;
		if (float.TryParse(AmountToSell.text, out amount)) {
			var myCount = InventoryBridge.Instance.GetCountOf(GetSellId());
			amount = Mathf.Min(myCount, Mathf.Min(amount, UnitySingleton<Trader>.Instance.GetShipsMaxCargo()));
			return amount;
		}
		return 0;
	}
}
