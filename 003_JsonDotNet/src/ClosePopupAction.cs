/*
 * Tutorial step that is met once no active BasePopup is left under the popups controller.
 */
using UnityEngine;

public class ClosePopupAction : TutorialAction
{
    public ClosePopupAction(string data) : base(data)
    {
    }

    public override bool CheckTutorialAction()
    {
        return UnitySingleton<PopupsController>.Instance.GetComponentInChildren<BasePopup>() == null;
    }
}
