/*
 * Info window for buildings; each time it is enabled it runs the base enable logic first and then
 * calls HideBigBoostAnim if anything has registered it.
 */
using System;

public class BuildingsWindow : ModificationWindowBehaviour
{
    public static Action HideBigBoostAnim { get; set; }

    public override void OnEnable()
    {
        base.OnEnable();
        // The hook is a static settable property, so it stays null until other code assigns it,
        // and one assignment serves every instance.
        if (HideBigBoostAnim != null)
        {
            HideBigBoostAnim();
        }
    }

    protected override string GetTextId() {
        return "buildings_info";
    }
}
