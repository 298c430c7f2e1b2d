/*
 * Fills a row with an icon, a name, a count and a description. The float overload formats the
 * count as a percentage bonus; the string overload shows the count as given. Both reset the row's
 * scale to one.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewTechBonusLabel : MonoBehaviour 
{
	[SerializeField] Image icon;
	[SerializeField] Text nameLabel;
	[SerializeField] Text countLabel;
	[SerializeField] Text descrLabel;
	RectTransform transformComp;
	LayoutElement iconLayoutElement;
	
	void Awake() {
		transformComp = GetComponent<RectTransform>();
		iconLayoutElement = icon.GetComponent<LayoutElement>();
	}
	
	/// <summary>
	/// For example, a count of 15 gives the text "+ 15 %".
	/// </summary>
	public void Setup(Sprite iconSprite, string name, float count, string descr) {
		SetupIcon(iconSprite);
		SetupName(name);
		countLabel.text = "+ " + count.ToString() + " %";
		descrLabel.text = descr;
		transformComp.localScale = Vector3.one;
	}
	
	public void Setup(Sprite iconSprite, string name, string count, string descr) {
		SetupIcon(iconSprite);
		SetupName(name);
		countLabel.text = count;
		descrLabel.text = descr;
		transformComp.localScale = Vector3.one;
	}
	
	/// <summary>
	/// A null sprite disables the icon's LayoutElement so that the layout ignores it; a later
	/// non-null sprite does not enable it again.
	/// </summary>
	void SetupIcon(Sprite iconSprite) {	
		icon.sprite = iconSprite;
		if (iconSprite == null) {
			iconLayoutElement.enabled = false;
		}
	}

	void SetupName(string name) {
		// A name that contains "!" becomes a resource id: it is lowered and its colons and spaces
		// are removed, while the "!" stays, so "!Gold Ore:" becomes "!goldore". The label then
		// shows the localized name of that resource followed by ": ".
		if (name.Contains("!")) {
			string resId = name.ToLower();
			resId = resId.Replace(":", string.Empty);
			resId = resId.Replace(" ", string.Empty);
			Resource res = CharpSingleton<ResourcesKeeper>.Instance.GetById(resId);
			nameLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(res.NameLocId) + ": ";
		} else {
			nameLabel.text = name;
		}
	}
}
