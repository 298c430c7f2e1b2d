/*
 * Returns the first UI Button under the current window's first HintPanelController. Hierarchy
 * order decides which button that is.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightSelectedBuyButton : HighlightBase
{
	public HighlightSelectedBuyButton(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<HintPanelController>().GetComponentInChildren<UnityEngine.UI.Button>().GetComponent<RectTransform>()
		};
	}
}
