/*
 * Returns the YesButton transform of the first BattleInfoPopup under the PopupsController
 * singleton. Data is ignored.
 */
using UnityEngine;

public class PopupOkButtonHighlight : HighlightBase
{
	public PopupOkButtonHighlight(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<PopupsController>.Instance.GetComponentInChildren<BattleInfoPopup>().YesButton.GetComponent<RectTransform>()
		};
	}
}
