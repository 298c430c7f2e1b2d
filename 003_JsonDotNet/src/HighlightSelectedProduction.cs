/*
 * Same lookup as HighlightProduction: the first ModificationEffectSetter under the current
 * window's HintPanelController. Data is unused.
 */
using UnityEngine;

public class HighlightSelectedProduction : HighlightBase
{
	public HighlightSelectedProduction(string data) : base(data)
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
