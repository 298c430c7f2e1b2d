/*
 * Returns the transform of the first BasePopup under the PopupsController singleton. Data is
 * ignored.
 */
using UnityEngine;

public class HighlightPopup : HighlightBase
{
	public HighlightPopup(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<PopupsController>.Instance.GetComponentInChildren<BasePopup>().GetComponent<RectTransform>()
		};
	}
}
