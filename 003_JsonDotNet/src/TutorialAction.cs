/// <summary>
/// Base for tutorial completion checks; it stores data for subclasses.
/// </summary>
public abstract class TutorialAction
{
	protected string Data { get; private set; }

	public TutorialAction(string data)
	{
		Data = data;
	}

	public abstract bool CheckTutorialAction();
}
