/*
 * Modification tab that also shows a count text and toggles its background image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechnologiesWindowTab : ModificationWindowTab {

	[SerializeField]
	private Image _countBackImage;
	[SerializeField]
	private Text _countValue;

	public void SetCountData(string countValue, bool showCountBackSprite) {
		_countBackImage.enabled = showCountBackSprite;
		_countValue.text = countValue;
	}
}
