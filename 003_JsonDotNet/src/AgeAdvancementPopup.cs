/*
 * Fills the age-advancement popup each time it is enabled: localized title and congratulation
 * text, the current age's localized name, and the age's icon sprite looked up by its icon id.
 */
using UnityEngine;
using UnityEngine.UI;


public class AgeAdvancementPopup : BasePopup {

	public Text Title;
	public Text AgeTitle2;
	public Text CongratulationText;
	public Text ReachedText;
	public Image AgeImage;


	public void OnEnable() {
		Title.text = LocalizationKeeper.Instance.Localize("age_advancement_title");
		AgeTitle2.text = LocalizationKeeper.Instance.Localize(Age.Instance.CurrentAge.NameLocId);
		CongratulationText.text = LocalizationKeeper.Instance.Localize("age_advancement_congratulation");
		
		AgeImage.sprite = GameResourcesKeeper.Instance.GetSpriteById(Age.Instance.CurrentAge.IconId);
	}

	public void OnShareBtnClicked() {
	}
}
