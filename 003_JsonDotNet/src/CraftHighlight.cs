/*
 * Highlight target that ignores Data and gives only the UIRoot singleton's resources panel
 * transform.
 */
using UnityEngine;

public class CraftHighlight : HighlightBase
{
	public CraftHighlight(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<UIRoot>.Instance.ResourcesPanel.GetComponent<RectTransform>()
		};
	}
}
