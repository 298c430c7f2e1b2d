/*
 * Returns the first QuestIconImage under the current window's first QuestLeftSide. Data is
 * ignored.
 */
using UnityEngine;

public class HighlightQuest : HighlightBase
{
	public HighlightQuest(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentInChildren<QuestLeftSide>().GetComponentInChildren<QuestIconImage>().GetComponent<RectTransform>()
		};
	}
}
