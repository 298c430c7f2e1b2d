/*
 * Effect row for military effects. It fills the name, icon and colored amount like its base, but
 * always clears the asterisk, rounds to two decimals, has no energy or K units, and prints a plus
 * sign only when ShowNote is "ShowPlus".
 */
using UnityEngine;

using System;

public class MilitaryModificationEffectSetter : ModificationEffectSetter {

	public override void UpdateData(object item) {
		_currentObject = item;
		_effect = item as Effect;
		Resource res = ResourcesKeeper.Instance.GetById(_effect.TargetId);
		string resourceName= null;
		if (res != null) {
			resourceName = LocalizationKeeper.Instance.Localize(res.NameLocId);
			if (_effect.TargetAttribute != "Count") {
				if (_effect.ShowNote != null && !_effect.ShowNote.Equals("ShowNoMax")) {
					resourceName += " Max";
				}
			}
		} else {
			resourceName = string.Format("NOT_FOUND_{0}_{1}", _effect.Id, _effect.TargetId); 
		}
		if (ResourceIcon != null && res != null) {
			ResourceIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById(res.IconId);
		}
		Asterix.text = string.Empty;
		NameLabel.text = resourceName.CapitaliseAndAddColon();
		if ( NameLabel.cachedTextGenerator.lineCount >= 2 ) {
			SetFlexeble(true);
			Canvas.ForceUpdateCanvases();
		} else {
			SetFlexeble(false);
		}
		string countFormat = (IsAddEffect()) ? "{0}" : "{0}%";
		EffectResult result = new EffectResult(_effect);
		float count = (IsAddEffect()) ? result.Add : result.Mul;
		double countValue = Math.Round(count, 2);
		// Example: an additive effect with Add 1.234 on an id not starting with "~" rounds to 1.23
		// with format "{0}/S", giving a green "1.23/S".
		if (!_effect.Id.StartsWith("~") && IsAddEffect()) {
			countFormat += "/S";
		} else {
			if (_effect.ShowNote != null && _effect.ShowNote.Equals("ShowPerc")) {
				countFormat += "%";
				countValue *= 100;
			}
		}
		string color = (count < 0) ? "red" : "green";
		if (!_active) {
			color = "#858585";
		}
		// The " +" prefix needs a non-negative count and a ShowNote of exactly "ShowPlus"; a null
		// ShowNote gives no sign.
		object signPart = (count < 0 || _effect.ShowNote == null || (_effect.ShowNote != null && !_effect.ShowNote.Equals("ShowPlus"))) ? string.Empty : " +";
		countFormat = string.Format("<color={0}>{1}{2}</color>", color, signPart, countFormat);
		string countString = string.Format(countFormat, countValue);
		CountLabel.text = countString;
	}

	private void SetFlexeble(bool flexible) {
		foreach (var height in _layoutElements) {
			height.flexibleHeight = (flexible)?1:0;
		}
	}

	private bool IsAddEffect() {
		// Only a ResultType of "Inc" counts as multiplicative; any other value, null included,
		// selects the Add result.
		return _effect.ResultType == "Add" || _effect.ResultType != "Inc";
	}
}
