/*
 * Sets a tab header's icon sprite and title text in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabInfoLabel : MonoBehaviour
{
	[SerializeField] Image icon;
	[SerializeField] Text title;
	
	public void Set(Sprite iconSprite, string titleText) {
		icon.sprite = iconSprite;
		title.text = titleText;
	}
}
