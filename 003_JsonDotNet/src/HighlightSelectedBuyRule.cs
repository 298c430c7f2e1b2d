/*
 * Returns the parent of the first ModificationBuyRuleSetter under the HintPanelController, so the
 * highlight covers the whole parent.
 */
using UnityEngine;

public class HighlightSelectedBuyRule : HighlightBase
{
	public HighlightSelectedBuyRule(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<HintPanelController>().GetComponentInChildren<ModificationBuyRuleSetter>().transform
			.parent.GetComponent<RectTransform>()
		};
	}
}
