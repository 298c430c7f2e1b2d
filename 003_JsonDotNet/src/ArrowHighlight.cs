/*
 * Highlight target that gives the UIRoot singleton's right and left arrow transforms, in that
 * order.
 */
using UnityEngine;

public class ArrowHighlight : HighlightBase
{
	public ArrowHighlight(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[2]
		{
			UnitySingleton<UIRoot>.Instance.RightArrow.GetComponent<RectTransform>(),
			UnitySingleton<UIRoot>.Instance.LeftArrow.GetComponent<RectTransform>()
		};
	}
}
