/*
 * Returns the transform of the first ClaimButton under the modification panel's current window.
 * Data is unused.
 */
using UnityEngine;

public class HighlightClaimButton : HighlightBase
{
	public HighlightClaimButton(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<ClaimButton>().GetComponent<RectTransform>()
		};
	}
}
