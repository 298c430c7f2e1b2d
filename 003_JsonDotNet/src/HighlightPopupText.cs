/*
 * Returns the MainText transform of the first InfoPopup under the PopupsController singleton. Data
 * is ignored.
 */
using UnityEngine;

public class HighlightPopupText : HighlightBase
{
	public HighlightPopupText(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<PopupsController>.Instance.GetComponentInChildren<InfoPopup>().MainText.GetComponent<RectTransform>()
		};
	}
}
