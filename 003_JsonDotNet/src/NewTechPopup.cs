/*
 * Announcement popup for a newly opened technology. SetupPopup fills in the title, description and
 * icon. It then looks up the companion modification, whose id gets an exclamation mark, and lists
 * what that modification unlocks, its effect bonuses, and an optional custom bonus text. Closing
 * counts one more opened technology, reports the total to the leaderboard, and posts a pending
 * AgeUnlock event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewTechPopup : BasePopup
{

	[SerializeField]
	private Image techImage; 
	[SerializeField]
	private Text techTitle;
	[SerializeField]
	private Text techDescription; 
	[SerializeField]
	private RectTransform unlockParent; 
	[SerializeField]
	private RectTransform bonusParent;

	[SerializeField]
	private Text unlockedTabText; 
	[SerializeField]
	private Text preBonusTabText; 
	[SerializeField]
	private Text bonusTabText; 

	[SerializeField]
	private NewTechUnlockedLabel unlockLabelPrefab; 

	[SerializeField]
	private NewTechBonusLabel bonusLabelPrefab; 

	private const string iconPath = "Icons/Tab icons";

	struct UnlockedItem
	{
		public string name;
		public Sprite icon;
	}

	public void OkayButtonClicked()
	{
		Close ();
	}

	public override void Close ()
	{
		PlayerData.Instance.NumberOfTechnologiesOpened++;
		UnitySingleton<GooglePlusService>.Instance.AddToLeaderBoard(PlayerData.Instance.NumberOfTechnologiesOpened);

		// A pending age unlock is posted once and its flag cleared, so later tech popups do not
		// repeat it.
		if (Age.Instance.DefferedTechAgeUnlock) {
			EventController.Instance.PostEvent ("AgeUnlock");
			Age.Instance.DefferedTechAgeUnlock = false;
		}

		base.Close ();
	}

	public void SetupPopup(Modification techModif)
	{
		techTitle.text = LocalizationKeeper.Instance.Localize(techModif.NameLocId);
		techDescription.text = LocalizationKeeper.Instance.Localize(techModif.TechDescriptionLocId);
		techImage.sprite = GameResourcesKeeper.Instance.GetSpriteById(techModif.IconId, true, false, techModif.ModificationType);

		var modifId = techModif.Id.AddExclamationMark();
		var modif = ModificationsKeeper.Instance.GetById (modifId);
		var unlockModifs = ModificationsSeekerService.GetTechUnlockedModifications (modifId);
		ShowUnlocks (unlockModifs);
		ShowBonuses (modif, techModif);
	}

	private void ShowUnlocks(List<Modification> unlockedModifications)
	{
		// The unlocked header is activated only when at least one item survives filtering;
		// ActivateTabText checks it later.
		if (unlockedModifications.Count == 0) {
			return;
		}
		var itemsToUnlock = GetUnlockedItems (unlockedModifications);
		if (itemsToUnlock.Count == 0) {
			return;
		}
		unlockedTabText.gameObject.SetActive (true);
		for (int i = 0; i < itemsToUnlock.Count; i++) {
			AddNewUnlockItem (itemsToUnlock [i]);
		}
	}

	private List<UnlockedItem> GetUnlockedItems(List<Modification> unlockModifs)
	{
		var unlockItems = new List<UnlockedItem> ();
		for (var i = 0; i < unlockModifs.Count; i++) {
			var unlockModif = unlockModifs[i];

			var unlockType = unlockModif.TechUnlockedType;
			// Modifications with no unlock type, or marked NotShow, are skipped. The type also
			// names the icon under Icons/Tab icons, and an item whose icon fails to load is
			// dropped.
			if (unlockType == null || unlockType.Equals ("NotShow"))
				continue;
			var unlockName = LocalizationKeeper.Instance.Localize (unlockModif.NameLocId);
	
			var unlockIcon = ResLoader.Load<Sprite> (iconPath + "/" + unlockType);
			if (unlockIcon != null) {
				// Ids containing tab are listed only while their inventory count is below 2.
				if (unlockModif.Id.Contains ("tab")) {
					if (InventoryKeeper.Instance.GetCountOf (unlockModif.Id) < 2) {
						unlockItems.Add (new UnlockedItem () {
							name = unlockName,
							icon = unlockIcon
						});
					}
				} else {
					unlockItems.Add (new UnlockedItem () {
						name = unlockName,
						icon = unlockIcon
					});
				}
			} 
		}
		return unlockItems;
	}

	private void ShowBonuses(Modification modif, Modification techModif)
	{
		int altererBonusesCount = 0;
		EffectResults effRes = null;
		if (modif != null) {
		
			// If the companion modification exists but has no effect results, no bonuses are
			// shown, not even the custom bonus text.
			effRes = modif.GetEffectResults();
			if (effRes == null) {
				return;
			}
			
			altererBonusesCount = effRes.Results.Count; 
		}



		var customBonusName = LocalizationKeeper.Instance.Localize (techModif.TechBonusLocId);
		// No header appears when there are neither effect results nor custom text; a missing
		// companion modification counts as zero results.
		if (altererBonusesCount == 0 && string.IsNullOrEmpty (customBonusName)) {
			return;
		}
		ActivateTabText ();
		for (int i = 0; i < altererBonusesCount; i++) {
			AddNewBonusItem (effRes.Results [i]);
		}
		if (!string.IsNullOrEmpty (customBonusName)) {
			AddAdditionalBonusItem (customBonusName);
		}
	}

	void AddNewUnlockItem(UnlockedItem unlockItem)
	{
		var obj = Instantiate (unlockLabelPrefab.gameObject) as GameObject;
		var newTechLabel = obj.GetComponent<NewTechUnlockedLabel> ();
		newTechLabel.gameObject.transform.SetParent (unlockParent);
		newTechLabel.Setup (unlockItem.icon, unlockItem.name);
	}

	void AddNewBonusItem(EffectResult effect)
	{
		var obj = Instantiate (bonusLabelPrefab.gameObject) as GameObject;
		var newTechLabel = obj.GetComponent<NewTechBonusLabel> ();
		newTechLabel.gameObject.transform.SetParent (bonusParent);
		Sprite icon = null;
		// The icon comes from the targeted resource, and a sprite whose name contains Default is
		// treated as no icon.
		var targetedResource = ResourcesKeeper.Instance.GetById(effect.TargetId);
		if (targetedResource != null) {
			icon = GameResourcesKeeper.Instance.GetSpriteById(targetedResource.IconId, true);
			if (icon != null && icon.name.Contains("Default")) {
				icon = null;
			}
		}
	
		var effectBonus = GetNumber(effect);
		newTechLabel.Setup (icon, effect.TargetId.CapitaliseAndAddColon(), effectBonus, string.Empty
		);
	}

	private float GetNumber(EffectResult effect)
	{
		// A nonzero multiplier takes precedence over the additive bonus: Mul 0 with Add 5 shows 5,
		// and Mul 1.5 shows 1.5.
		if (effect.Mul != 0) {
			return effect.Mul;
		} 
		return effect.Add;
	}

	void AddAdditionalBonusItem(string additionalBonus)
	{
		// The custom text is expected as name(value)type. For example, Speed(+10%) rate gives the
		// name Speed, the value +10% and the type " rate".
		var effectName = additionalBonus.Split ('(')[0];
		var parts = additionalBonus.Split ('(')[1];
		var effectBonus = parts.Split (')')[0];
		var bonusType = parts.Split (')')[1];
		var iconPath = effectName.PrepareForIconPath ();
		var icon = GameResourcesKeeper.Instance.GetSpriteById (iconPath, true, true);
		if (icon != null && icon.name.Contains ("Default")) {
			icon = null;
		}
		var obj = Instantiate (bonusLabelPrefab.gameObject) as GameObject;
		var newTechLabel = obj.GetComponent<NewTechBonusLabel> ();
		newTechLabel.gameObject.transform.SetParent (bonusParent);
		newTechLabel.Setup (icon, effectName.ToUpper (), effectBonus, bonusType);
	}

	void ActivateTabText()
	{
		// The spacer text before bonuses appears only if the unlocked header is already active,
		// which is why unlocks are shown first.
		if (unlockedTabText.IsActive()) {
			preBonusTabText.gameObject.SetActive (true);
		}
		bonusTabText.gameObject.SetActive (true);
	}
}
