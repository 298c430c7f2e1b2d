/*
 * Popup that shows a bug report result message; Hidden closes it by name through Invoke after the
 * given number of seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugReportResultPopup : BasePopup {

	[SerializeField]
	private Text textComponent;

	public void ShowMessageText(string message) {
		textComponent.text = message;
	}

	public void Hidden(float hiddenTime) {
		Invoke ("Close", hiddenTime);
	}
}
