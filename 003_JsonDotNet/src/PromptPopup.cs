/*
 * Yes/no popup that reports the choice through Clicked; with no subscriber, a click neither
 * reports nor closes.
 */
using System;

public class PromptPopup : InfoPopup
{
    public event Action<bool> Clicked;

    public void OnYesClick()
    {
        if (Clicked != null)
        {
            Clicked(true);
            Close();
        }
    }

    public void OnNoClick()
    {
        if (Clicked != null)
        {
            Clicked(false);
            Close();
        }
    }
}
