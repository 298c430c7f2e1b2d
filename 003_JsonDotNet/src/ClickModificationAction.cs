/// <summary>
/// Tutorial step that passes only while a modification is selected and its Id equals Data. Having
/// no selection counts as not done.
/// </summary>
public class ClickModificationAction : TutorialAction
{
    public ClickModificationAction(string data) : base(data)
    {
    }

    public override bool CheckTutorialAction()
    {
        if (SelectedModificationHolder.Modification == null)
        {
            return false;
        }

        if (SelectedModificationHolder.Modification.Id == Data)
        {
            return true;
        }

        return false;
    }
}
