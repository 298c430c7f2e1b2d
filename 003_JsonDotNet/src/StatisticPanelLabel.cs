/*
 * Fills a statistics row with a name and a value, and sets the background to the light or dark
 * colour according to the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticPanelLabel : MonoBehaviour 
{
	[SerializeField] Text nameLabel;
	[SerializeField] Text valueLabel;
	[SerializeField] Color lightColor;
	[SerializeField] Color darkColor;
	Image backImage;
	
	void Awake() {
		backImage = GetComponent<Image>();
	}
	
	public void SetupLabel(string nameText, string valueText, bool lightColorBack) {
		nameLabel.text = nameText;
		valueLabel.text = valueText;
		if (lightColorBack) {
			backImage.color = lightColor;
		} else {
			backImage.color = darkColor;
		}
	}
}
