/// <summary>
/// Info window for help, with the "help_info" text id.
/// </summary>
public class HelpWindow : ModificationWindowBehaviour
{
    protected override string GetTextId() {
        return "help_info";
    }
}
