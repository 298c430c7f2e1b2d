/// <summary>
/// Tutorial action that is done when the selected navigation button's GameObject is Data's tab. It
/// returns false when nothing is selected.
/// </summary>
public class TabSelectionAction : TutorialAction
{
	public TabSelectionAction(string data) : base(data)
	{
	}

	public override bool CheckTutorialAction()
	{
		NavigationButtonView navigationButtonView = UnitySingleton<UIRoot>.Instance.NavigationPanel.SelectedButton();
		if (navigationButtonView == null)
		{
			return false;
		}
		return UnitySingleton<UIRoot>.Instance.NavigationPanel.GetTab(Data).gameObject == navigationButtonView.gameObject;
	}
}
