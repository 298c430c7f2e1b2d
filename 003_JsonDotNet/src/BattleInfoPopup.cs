/*
 * Battle result popup that lists reward rows, gives its owner skip, reclaim and close callbacks,
 * and plays reward effects when it closes. AddResources adds one row per reward plus a blank
 * spacer row. SetText scrolls to the bottom, and one frame later it resizes the panel and decides
 * whether vertical scrolling is needed. While enabled, the popup listens to the reclaim panel, and
 * a successful reclaim raises its callbacks and then closes the popup.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BattleInfoPopup : InfoPopup
{
	public System.Action SkipRoundsEvent;
	public System.Action ReclaimEvent;
	public System.Action ClosePopupEvent;
	public Button YesButton{ get { return yesButton; } }

	[SerializeField]
	private Button yesButton;
	[SerializeField]
	private Button skipButton;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private FoundResourceLabel resourseItemPrefab;
	[SerializeField]
	private ReclaimTroopsPopup reclaimPopup;

	private List<RewardResultData> _rewards = new List<RewardResultData> ();

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the reclaim panel from calling into a
	/// disabled or destroyed popup.
	/// </summary>
	void OnEnable()
	{
		if (reclaimPopup != null) {
			reclaimPopup.ReclaimAction += OnReclaimSuccess;
		}
	}

	void OnDisable()
	{
		if (reclaimPopup != null) {
			reclaimPopup.ReclaimAction -= OnReclaimSuccess;
		}
	}

	public void OnSkipClicked()
	{
		if (SkipRoundsEvent != null) {
			SkipRoundsEvent ();
		}

		// Skip can be used once, because the button hides after the first click.
		skipButton.gameObject.SetActive (false);
	}

	public void OnLooseAction(string effect)
	{
		if (reclaimPopup != null) {
			reclaimPopup.ShowReclaimPanel (effect);
		}
	}

	/// <summary>
	/// While closing is blocked, only the skip button shows; allowing close swaps it for the yes
	/// and close buttons.
	/// </summary>
	public override void AllowToClose (bool status)
	{
		AllowClosing = status;
		skipButton.gameObject.SetActive (!status);
		yesButton.gameObject.SetActive (status);
		closeButton.gameObject.SetActive (status);
	}

	public void AddResource(RewardResultData data)
	{
		// The label prefers the reward's own localization key and falls back to the resource name
		// key. A reward with neither gets no row and is not recorded for close effects.
		var targetId = string.IsNullOrEmpty (data.Localization) ? data.Resource.NameLocId : data.Localization;

		if (string.IsNullOrEmpty (targetId)) {
			return;
		}

		var obj = Instantiate (resourseItemPrefab.gameObject) as GameObject;
		var txt = obj.GetComponent<FoundResourceLabel> ();
		txt.resources.text = LocalizationKeeper.Instance.Localize(targetId);
		txt.ammount.text = data.Ammount.ToString ("F");
		txt.icon.sprite = GameResourcesKeeper.Instance.GetSpriteById (data.Resource.IconId, true);
		obj.transform.SetParent (_textContainer);
		obj.transform.localScale = Vector3.one;

		_rewards.Add (data);
	}

	protected override void OnClosed ()
	{
		if (ClosePopupEvent != null) {
			ClosePopupEvent ();
		}

		base.OnClosed ();

		// Each recorded reward spawns effect icons from the yes button, capped at 20: an amount of
		// 3.2 rounds up to 4, and 57 gives 20. Diamonds fly to the top bar's diamond counter.
		foreach (var reward in _rewards) {
			if (reward.Resource.Id != "diamond") {
				EffectHelper.CreateResourceBoughtEffect (yesButton.transform, reward.Resource.IconId, (int)Mathf.Min (20f,  Mathf.CeilToInt (reward.Ammount)));
			} else {
				EffectHelper.CreateBoughtEffect (yesButton.transform, UnitySingleton<TopBar>.Instance.DiamondsCountLabel.transform, reward.Resource.IconId, (int)Mathf.Min (20f, Mathf.CeilToInt (reward.Ammount)));
			}
		}
	}

	public override void SetText (string text)
	{
		base.SetText (text);
		ScrollToBottom ();
		StartCoroutine (WaitEndOfFrame());
	}

	public void ScrollToBottom()
	{
		Canvas.ForceUpdateCanvases ();
		_scrollRect.GetComponent<ScrollRect> ().normalizedPosition = new Vector2 (0, 0);
	}

	public void AddResources(List<RewardResultData> rewardResults)
	{
		foreach (var result in rewardResults) {
			AddResource (result);
		}
		AddEmptyResource ();
		ScrollToBottom ();
	}

	public void AddEmptyResource()
	{
		var obj = Instantiate (resourseItemPrefab.gameObject) as GameObject;
		var txt = obj.GetComponent<FoundResourceLabel> ();
		txt.GetComponent<LayoutElement> ().preferredHeight = 30f;
		txt.resources.text = string.Empty;
		txt.ammount.text = string.Empty;
		txt.icon.enabled = false;
		obj.transform.SetParent (_textContainer);
		obj.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Turns vertical scrolling off and resets the text to the top when its container is no taller
	/// than the content area.
	/// </summary>
	void SchouldEnableScroll()
	{
		float scrollHeight = _content.rect.height;
		float textHeight = _textContainer.rect.height;
		bool doesTextFit = textHeight <= scrollHeight;
		_scrollRect.GetComponent<ScrollRect> ().vertical = !doesTextFit;

		if (doesTextFit) {
			var pos = _textContainer.anchoredPosition;
			pos.y = 0;
			_textContainer.anchoredPosition = pos;
		}
	}

	IEnumerator WaitEndOfFrame()
	{
		yield return new WaitForEndOfFrame ();
		SetSameSizeAsContent ();
		SchouldEnableScroll ();
	}

	private void OnReclaimSuccess()
	{
		if (ReclaimEvent != null) {
			ReclaimEvent ();
		}

		if (ClosePopupEvent != null) {
			ClosePopupEvent ();
		}

		Close ();
	}
}
