/*
 * Base for popups with a title, main text and a scrollable text area. It starts invisible and
 * fills the title and text from an InfoPopup.Data passed in additionallyData. It then waits one
 * frame for layout, sizes itself to the text, and only after that becomes visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InfoPopup : BasePopup 
{
	[SerializeField]
	protected CanvasGroup _canvasGroup;
	[SerializeField]
	protected RectTransform _scrollRect;
	[SerializeField]
	protected Scrollbar _scrollBar;
	[SerializeField]
	protected Text _titleText;
	[SerializeField]
	protected RectTransform _titlePanel;
	[SerializeField]
	protected Text _mainText;
	[SerializeField]
	protected RectTransform _textContainer;

	public float additionallyHeight = 55f;
	public float maxHeight = 100f;
	public float doesNotFitXPos = -5.69f;

	public Text MainText{ get { return _mainText; } }

	protected override void Awake()
	{
		base.Awake ();
		// Kept hidden until Start has sized the panel, so the unsized first frame is never shown.
		_canvasGroup.alpha = 0f;
	}

	protected virtual IEnumerator Start()
	{
		var additionallyString = additionallyData as Data;

		if(additionallyString != null) {
			SetTitle (additionallyString.title);
			SetText(additionallyString.text);
		}

		yield return new WaitForEndOfFrame ();

		SetSameSizeAsContent ();
		_canvasGroup.alpha = 1f;
	}

	public virtual void AllowToClose(bool status)
	{
	}

	public virtual void SetTitle(string title)
	{
		_titleText.text = title;
		StartCoroutine (WaitForFrame ());
	}

	public virtual void SetText(string text)
	{
		_mainText.text = text.FormattingByDoubleRules();
	}

	public virtual void AddText(string text)
	{
		_mainText.text += text;
	}

	protected void SetSameSizeAsContent()
	{
		float scrollHeight = _textContainer.rect.height;

		// The height is the text height plus additionallyHeight, capped at maxHeight with no extra
		// added. With the defaults, 40 gives 95 and 150 gives 100.
		if (scrollHeight > maxHeight) {
			scrollHeight = maxHeight;
		} else {
			scrollHeight += additionallyHeight;
		}
		SetHeight (scrollHeight);

		float textHeight = _content.rect.height; 
		bool doesTextFit = scrollHeight <= textHeight;
		// The scrollbar shows when the text container is taller than the resized content. The
		// scroll area shifts to doesNotFitXPos when the set height exceeds the content's height.
		_scrollBar.gameObject.SetActive (!(_textContainer.rect.height <= textHeight));
		SetXPos (doesTextFit ? 0f : doesNotFitXPos);
	}

	protected void SetXPos(float x)
	{
		var position = _scrollRect.anchoredPosition;
		position.x = x;
		_scrollRect.anchoredPosition = position;
	}

	IEnumerator WaitForFrame()
	{
		yield return new WaitForEndOfFrame ();
		RescaleTiltePanel ();
	}

	protected virtual void RescaleTiltePanel()
	{
	}

	public class Data
	{
		public string title;
		public string text;
	}
}
