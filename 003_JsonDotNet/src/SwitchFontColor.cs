/*
 * Keeps the selected item's first child Text in selectColor and returns the previous one to
 * unselecColor; selecting the same object again does nothing, and null just clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchFontColor : MonoBehaviour {
	
	public Color unselecColor;
	public Color selectColor;

	private GameObject selected;
	
	
	
	public void OnSelected(GameObject item) {
		if(selected == item)  {
			return;
		}
		if(selected != null) {
			Text text = selected.GetComponentInChildren<Text>();
			if(text != null) {
				text.color = unselecColor;
			}
		}
		if(item != null) {
			Text text = item.GetComponentInChildren<Text>();
			if(text != null) {
				text.color = selectColor;
			}
		}
		selected = item;
	}
	
}
