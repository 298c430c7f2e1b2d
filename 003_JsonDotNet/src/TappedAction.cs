/// <summary>
/// Tutorial action that subscribes in its constructor to the static quest-tap and claim-press
/// events. It returns true once either has fired: currentTap records the latest tap, and that tap's
/// flag is already true. Data is unused.
/// </summary>
public class TappedAction : TutorialAction
{
	private bool isTappedQuest;

	private bool isTappedClaim;

	private string currentTap = string.Empty;

	public TappedAction(string data) : base(data)
	{
		QuestSetter.OnQuestSetterTapped += OnQuestSetterTapped;
		QuestRightSide.OnClaimButtonPressed += OnClaimButtonTapped;
	}

	public override bool CheckTutorialAction()
	{
		if (currentTap == "quest")
		{
			return isTappedQuest;
		}
		if (currentTap == "claim")
		{
			return isTappedClaim;
		}
		return false;
	}

	private void OnQuestSetterTapped()
	{
		currentTap = "quest";
		isTappedQuest = true;
	}

	private void OnClaimButtonTapped()
	{
		currentTap = "claim";
		isTappedClaim = true;
	}
}
