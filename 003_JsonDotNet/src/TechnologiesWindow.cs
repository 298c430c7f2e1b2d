/// <summary>
/// Tabbed window that, after the base tab switch, fills its hint with three texts formatted from
/// the tab id, such as "Tab id=2".
/// </summary>
public class TechnologiesWindow : TabbedWindowBase
{
    [UnityEngine.SerializeField]
    private TechnologiesHint _hint;

    public override void SelectTab(int id)
    {
        base.SelectTab(id);

        _hint.Init(string.Format("Tab id={0}", id), 
                    string.Format("Description for id={0}", id),
                    string.Format("Description 2 for id={0}", id));
    }

	protected override string GetTextId() {
		return "tech_info";
	}
}
