/*
 * Variant 1 closes and opens the player progress popup, variant 2 only closes, and any other value
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MergeProgressPopup : InfoPopup
{
	public void ChooseAction(int variant)
	{
		if (variant == 1) {
			Close ();
			PlayerProgressService.ShowPlayerProgressPopup ();
		} else if (variant == 2) {
			Close ();
		}
	}
}
