/*
 * Returns the first ModificationEffectSetter under the current window's first HintPanelController,
 * the same lookup as HighlightSelectedProduction.
 */
using UnityEngine;

public class HighlightProduction : HighlightBase
{
	public HighlightProduction(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<HintPanelController>().GetComponentInChildren<ModificationEffectSetter>().GetComponent<RectTransform>()
		};
	}
}
