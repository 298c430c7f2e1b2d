/*
 * Renders one cost line of a purchase rule: the resource's localized name, its icon, and a
 * "have/need" count built from four overridable format pieces. UpdateData resolves the rule's
 * resource, then runs SetName, SetImage and SetCount in that order. The owning list may later
 * widen the name label through SetMinWidth and set a fake-fulness flag, which makes later count
 * text show the cost as met.
 */
using UnityEngine;




public class ModificationBuyRuleSetter : UIQuerryBaseObjectSetter {

	public UnityEngine.UI.Text NameLabel;
	public UnityEngine.UI.Text CountLabel;
	public UnityEngine.UI.Image ResourceIcon;

	protected Rule _rule;
	private Resource _resource;

	protected bool _fakeFulness;

	/// <summary>
	/// The pieces are concatenated: first a current-count part that uses {0}, then a need part that
	/// uses {1}.
	/// </summary>
	protected virtual string _countLabelFormat { get { return "{0}/"; } }
	protected virtual string _countMaxlabelFormat { get { return "{1}"; } } 
	protected virtual string _countNotEnoughLabelFormat { get { return "<color=#7E939EFF>{0}</color>/"; } }
	protected virtual string _countMaxNotEnoughLabelFormat { get { return "<color=#FF0000FF>{1}</color>"; } } 

	public override object GetResultObject() {
		return _rule;
	}

	public override void UpdateData(object item) {
		_rule = item as Rule;
		_resource = ResourcesKeeper.Instance.GetById(_rule.ResourceId);
		SetName(_resource);
		SetImage(_resource);
		SetCount();
	}

	public float GetCurrentWidth() {
		return NameLabel.rectTransform.sizeDelta.x;

	}

	public void SetMinWidth(float minWidth) {
		UnityEngine.UI.LayoutElement layout = NameLabel.GetComponent<UnityEngine.UI.LayoutElement>();
		if (layout != null && layout.minWidth != minWidth) {
			layout.minWidth = minWidth;
			Canvas.ForceUpdateCanvases();
		}
	}

	public void SetFakeFulness(bool fakeFulness) {
		_fakeFulness = fakeFulness;
	}

	protected void SetImage(Resource res) {
		// A sprite already on the icon is kept, so only an empty Image gets the resource sprite or
		// the default one.
		if (ResourceIcon!=null && ResourceIcon.sprite == null) {
			if (res != null) {
				ResourceIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById(res.IconId);
			} else {
				ResourceIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("default");
			}
		}
	}

	protected void SetName(Resource res) {
		if (res != null) {
			string resourceName = LocalizationKeeper.Instance.Localize(res.NameLocId);
			NameLabel.text = resourceName.CapitaliseAndAddColon();
		} else {
			NameLabel.text = string.Format("NOT_FOUNT_RES_{0}", _rule.ResourceId);
		}
	}

	protected virtual void SetCount() {
		float currentCount = InventoryBridge.Instance.GetCountOf(_rule.ResourceId);
		// The rule's Amount may be negative; its absolute value is the count needed.
		float needCount = Mathf.Abs(_rule.Amount);
		if (_fakeFulness) {
			// The tiny excess skips the not-enough branch, and the clamp below then shows the
			// count as exactly the need.
			currentCount = needCount + 0.00001f;
		}
		string format = _countLabelFormat;
		if (currentCount < needCount) {
			format = _countNotEnoughLabelFormat;
		} else {
			format = _countLabelFormat;
		}
		float maxCount = InventoryBridge.Instance.GetMaxCountOf(_rule.ResourceId);
		// A positive max below the need turns the need part red; a max of zero or less skips this
		// check.
		if (needCount > maxCount && maxCount > 0) {
			format += _countMaxNotEnoughLabelFormat;
		} else {
			format += _countMaxlabelFormat;
		}
		// Example: have 15, need 10, max 100 gives "10/10" in plain colors; have 3 gives a grey
		// "3" followed by "/10".
		if (needCount < currentCount) {
			currentCount = needCount;
		}
		CountLabel.text = string.Format(format, LocalizationKeeper.Instance.LocalizeNumber(currentCount), LocalizationKeeper.Instance.LocalizeNumber(needCount));
	}

	protected void SetCount(int a) {
		float currentCount = InventoryBridge.Instance.GetCountOf(_rule.ResourceId);
		float reSpecs = InventoryBridge.Instance.GetCountOf("reespeccost");
		// Respec cost is need = floor(1.7^(reespeccost count + 1) * 5). For example, 0 gives
		// floor(8.5) = 8 and 1 gives floor(14.45) = 14. The rest mirrors SetCount().
		float needCount = Mathf.Floor(Mathf.Pow(1.7f, (reSpecs+1)) * 5);
		if (_fakeFulness) {
			currentCount = needCount + 0.00001f;
		}
		string format = _countLabelFormat;
		if (currentCount < needCount) {
			format = _countNotEnoughLabelFormat;
		} else {
			format = _countLabelFormat;
		}
		float maxCount = InventoryBridge.Instance.GetMaxCountOf(_rule.ResourceId);
		if (needCount > maxCount && maxCount > 0) {
			format += _countMaxNotEnoughLabelFormat;
		} else {
			format += _countMaxlabelFormat;
		}
		if (needCount < currentCount) {
			currentCount = needCount;
		}
		CountLabel.text = string.Format(format, LocalizationKeeper.Instance.LocalizeNumber(currentCount), LocalizationKeeper.Instance.LocalizeNumber(needCount));
	}
}
