/*
 * Returns the transform of the tab that NavigationPanel.GetTab finds for Data.
 */
using UnityEngine;

public class HighlightTab : HighlightBase
{
	public HighlightTab(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<UIRoot>.Instance.NavigationPanel.GetTab(Data).GetComponent<RectTransform>()
		};
	}
}
