/*
 * Shows an unlocked item's image and name, and resets the row's local scale to one.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewTechUnlockedLabel : MonoBehaviour 
{
	[SerializeField] Image unlockImage;
	[SerializeField] Text unlockName;
	RectTransform transformComp;
	
	void Awake() {
		transformComp = GetComponent<RectTransform>();
	}
	
	public void Setup(Sprite modifImage, string modifName) {
		unlockImage.sprite = modifImage;
		unlockName.text = modifName;
		transformComp.localScale = Vector3.one;
	}
}
