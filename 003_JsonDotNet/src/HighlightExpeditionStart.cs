/*
 * Scrolls the current window's first ScrollRect to bottom-left (0,0), then returns the StartButton
 * transform of its ExpeditionHintPanelController.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightExpeditionStart : HighlightBase
{
	public HighlightExpeditionStart(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		ScrollRect componentInChildren = UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<ScrollRect>();
		// Layout is rebuilt first so the normalized position applies to the content's current
		// size.
		Canvas.ForceUpdateCanvases();
		componentInChildren.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0f, 0f);
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<ExpeditionHintPanelController>().StartButton.GetComponent<RectTransform>()
		};
	}
}
