/*
 * Tutorial step met on any frame the left mouse button goes down.
 */
using UnityEngine;

public class SkipAction : TutorialAction
{
    public SkipAction(string data) : base(data)
    {
    }

    public override bool CheckTutorialAction()
    {
        var skip = Input.GetMouseButtonDown(0);
        return skip;
    }
}
