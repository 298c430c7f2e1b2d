/*
 * Works out a left padding once in Start and writes it into the LayoutGroup on every LateUpdate.
 * Four cells take 4/4.5 of the screen width, and the free space is divided by a 2-pixel unit
 * scaled by dpi/100. For example, a screen 900 px wide at 200 dpi gives cells of 800, free space
 * of 100, a unit of 4 and a padding of 25.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalGridUpdater : MonoBehaviour 
{
	const float neededCellCount = 4f;
	const float addCellCount = 4.5f;
	
	LayoutGroup layoutGroup;
	int leftPadding = 0;
	
	void Awake() {
		layoutGroup = GetComponent<LayoutGroup>();
	}

	void Start() {
		float cellsWidth = Screen.width / addCellCount * neededCellCount;
		float freeSpace = Screen.width - cellsWidth;
		float dpi = Screen.dpi;
		float scale = dpi / 100f;
		float pixel = 2f * scale;
		leftPadding = (int)(freeSpace / pixel);
	}
	
	void LateUpdate() {
		layoutGroup.padding.left = leftPadding;
	}
}
