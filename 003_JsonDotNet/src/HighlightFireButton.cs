/*
 * Returns FireButton of the first JobsHintController in the current window. If none exists, the
 * null lookup throws.
 */
using UnityEngine;

public class HighlightFireButton : HighlightBase
{
	public HighlightFireButton(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		JobsHintController componentInChildren = UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<JobsHintController>();
		return new RectTransform[1]
		{
			componentInChildren.FireButton.GetComponent<RectTransform>()
		};
	}
}
