/*
 * Tutorial step that is met as soon as any active BasePopup appears under the popups controller.
 */
using UnityEngine;

public class ExpeditionStartAction : TutorialAction
{
    public ExpeditionStartAction(string data) : base(data)
    {
    }

    public override bool CheckTutorialAction()
    {
        return UnitySingleton<PopupsController>.Instance.GetComponentInChildren<BasePopup>() != null;
    }
}
