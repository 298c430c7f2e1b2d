/*
 * Base for popups. Close can come from the close button or from Escape, and it does nothing unless
 * AllowClosing is true. When allowed, it clears the controller's open-popup flag, runs the
 * OnClosed hook, destroys the object, fires Closed and plays the default sound.
 */
using UnityEngine;

public class BasePopup : MonoBehaviour 
{
	public event System.Action Closed;
	//closes on esc
	public bool AllowClosing = true;
	[SerializeField]
	protected RectTransform _content;
	//additional data that can be set to passing arguments
	public object additionallyData;

	protected virtual void Awake()
	{
	}

	protected void SetHeight(float height)
	{
		_content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
	}

	public void OnCloseBtnClick()
	{
		Close ();
	}

	public virtual void Close()
	{
		if (AllowClosing) {
			UnitySingleton<PopupsController>.Instance.SomePopupOpened = false;
			OnClosed ();
			Destroy (gameObject);

			if (Closed != null) {
				Closed ();
				// Clearing the event after firing it means no subscriber is called twice.
				Closed = null;
			}
			UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound ();
		}
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Close ();
		}
	}

	protected virtual void OnClosed()
	{
	}
}
