/*
 * Resets the current window's ScrollRectRestrictor to its start, then returns the transform of the
 * first ModificatorsPackCtrl in that window.
 */
using UnityEngine;

public class HighlightModificationRow : HighlightBase
{
	public HighlightModificationRow(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		ScrollRectRestrictor componentInChildren = UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<ScrollRectRestrictor>();
		Canvas.ForceUpdateCanvases();
		componentInChildren.normalizedPosition = new Vector2(0f, 0f);
		// The content's y anchored position is also set to 0, keeping x, besides the normalized
		// reset.
		componentInChildren.content.anchoredPosition = new Vector2(componentInChildren.content.anchoredPosition.x, 0f);
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<ModificatorsPackCtrl>().GetComponent<RectTransform>()
		};
	}
}
