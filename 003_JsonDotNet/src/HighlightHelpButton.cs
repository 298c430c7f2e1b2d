/*
 * Moves the current window's first ScrollRect to bottom-left, then returns the InfoBtn transform
 * found by a fixed child path.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightHelpButton : HighlightBase
{
	public HighlightHelpButton(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		ScrollRect componentInChildren = UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<ScrollRect>();
		Canvas.ForceUpdateCanvases();
		componentInChildren.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0f, 0f);
		// The path is relative to CurrentWindow; renaming any object along it makes FindChild
		// return null.
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.transform.FindChild("Modificators/Viewport/Content/InfoWindow/InfoBtn").GetComponent<RectTransform>()
		};
	}
}
