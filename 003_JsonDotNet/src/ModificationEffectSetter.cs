/*
 * Renders one effect row: the localized target name, an optional icon, an asterisk when the effect
 * has a note, and a colored signed amount whose units depend on the target and ShowNote. Awake
 * caches every child LayoutElement, so a name that wraps onto two lines can make them flexible in
 * height. The list owner aligns name widths through GetCurrentWidth and SetMinWidth, and SetActive
 * greys out the amount on the next UpdateData.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Linq;



public class ModificationEffectSetter : UIQuerryBaseObjectSetter, IDeactivatableObjectSetter {

	public Text NameLabel;
	public Text CountLabel;
	public Text Asterix;
	public Image ResourceIcon;

	/// <summary>
	/// When true, the raw TargetAmount is shown instead of the computed effect result.
	/// </summary>
	public bool IsAlwaysShow { get; set; }

	protected Effect _effect;
	protected LayoutElement[] _layoutElements;
	protected bool _active = true;

	private void Awake() {
		_layoutElements = GetComponentsInChildren<LayoutElement>();
	}

	public override void UpdateData(object item) {
		_currentObject = item;
		_effect = item as Effect;
		Resource res = ResourcesKeeper.Instance.GetById(_effect.TargetId);
		string resourceName= null;
		if (res != null) {
			resourceName = LocalizationKeeper.Instance.Localize(res.NameLocId);
			if (_effect.TargetAttribute != "Count") {
				if (_effect.ShowNote != null && !_effect.ShowNote.Equals("ShowNoMax"))
					resourceName += " Max";
			}
		} else {
			resourceName = string.Format("NOT_FOUND_{0}_{1}", _effect.Id, _effect.TargetId); 
		}

		if (ResourceIcon != null && res != null) {
			ResourceIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById(res.IconId);
		}

		if ( Asterix != null ) {
			if ( string.IsNullOrEmpty( _effect.Note ) ) {
				Asterix.text = string.Empty;
			} else {
				Asterix.text = "*";
			}
		}

		NameLabel.text = resourceName.CapitaliseAndAddColon();
		// Two or more wrapped lines give every cached layout element flexible height 1 and force a
		// layout rebuild; otherwise the flexible height is reset to 0.
		if ( NameLabel.cachedTextGenerator.lineCount >= 2 ) {
			SetFlexeble(true);
			Canvas.ForceUpdateCanvases();
		} else {
			SetFlexeble(false);
		}


		string countFormat = (IsAddEffect()) ? "{0}" : "{0}%";
		EffectResult result = new EffectResult(_effect);
		float count = (IsAddEffect()) ? result.Add : result.Mul;
		if (IsAlwaysShow) {
			count = _effect.TargetAmount;
		}
		double countValue = Math.Round(count, 4);
        // For energy, additive effects whose id does not start with "~" are scaled by 14.4 and
        // written as MWh/S with two decimals in invariant culture, so 0.5 becomes "7.20MWh/S".
        // Other energy effects get "KWh".
        if ( _effect.TargetId.Equals("energy") ) {
            if ( !_effect.Id.StartsWith("~") && IsAddEffect() ) {
                countFormat += "MWh/S";
                countValue *= 14.4f;
            } else {
                countFormat += "KWh";
            }
        } else if ( !_effect.Id.StartsWith("~") && IsAddEffect() ) {
			countFormat += "/S";
		} else {
			if ((_effect.ShowNote != null && _effect.ShowNote.Equals("ShowPerc"))) {
				countFormat += "%";
				countValue *= 100;
			} else if ( _effect.ShowNote != null && _effect.ShowNote.Equals("ShowK") ) {
				countFormat += "K";
				countValue /= 1000;
			}
		}
		string color = (count < 0) ? "red" : "green";
		if (!_active) {
			color = "#858585";
		}
		object signPart = null;
		
		// Non-negative counts, zero included, get " +"; the MWh branch below builds its own string
		// without it.
		signPart = (count < 0) ? string.Empty : " +";
		countFormat = string.Format("<color={0}>{1}{2}</color>", color, signPart, countFormat);

		if ( countFormat.Contains("MWh") ) {
			string counts = string.Format(System.Globalization.CultureInfo.InvariantCulture,  "<color={0}>{1:0.00}MWh/S</color>", color, countValue);
			CountLabel.text = counts;
		} else {
			string countString = string.Format(countFormat, countValue);
			CountLabel.text = countString;
		}
	}

	public float GetCurrentWidth() {
		return NameLabel.rectTransform.sizeDelta.x;
	}

	public void SetMinWidth(float minWidth) {
		LayoutElement layout = NameLabel.GetComponent<LayoutElement>();
		if (layout.minWidth != minWidth) {
			layout.minWidth = minWidth;
			Canvas.ForceUpdateCanvases();
		}
	}

	private void SetFlexeble(bool flexible) {
		foreach (var height in _layoutElements) {
			height.flexibleHeight = (flexible)?1:0;
		}
	}

	private bool IsAddEffect() {
		// Only a ResultType of "Inc" counts as multiplicative.
		return _effect.ResultType == "Add" || _effect.ResultType != "Inc";
	}

	public void SetActive(bool active) {
		_active = active;
	}
}
