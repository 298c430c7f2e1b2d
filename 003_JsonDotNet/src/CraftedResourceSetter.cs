/*
 * Shows one resource in a crafting list with icon, name and count, plus red or green backs marking
 * how held modifications affect it. While enabled it listens for "ItemCrafted"; on that event, and
 * once in Start, it turns the back green when a selected-modification result adds to a target
 * matching the shown name. A coroutine then publishes the row's height and Y position through
 * static fields, posts "CraftedItemSelected", and clears the highlight after two seconds. During
 * that window isTimeHighlight blocks the regular Highlight that UpdateData runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class CraftedResourceSetter : UIQuerryBaseObjectSetter, IEventSubscriber
{
	public Image IconImage;
	public Text ResourceNameLabel;
	public Text CountLabel;
	public Image GreenBack;
	public Image RedBack;
	private RectTransform transformComponent;

	/// <summary>
	/// Static, so all instances share these values and the last coroutine to run overwrites them.
	/// </summary>
	public static float SelectedCraftItemPosY;
	public static float ItemHeigth;

	#region Unity methods

	/// <summary>
	/// Clears any highlight left over from earlier before subscribing again.
	/// </summary>
	private void OnEnable()
	{
		isTimeHighlight = false;
		ChangeBacks (false, false);
		CharpSingleton<EventController>.Instance.Subscribe ("ItemCrafted", this);	
	}

	private void OnDisable()
	{
		CharpSingleton<EventController>.Instance.Unsubscribe ("ItemCrafted", this);
	}

	private void Awake()
	{
		transformComponent = GetComponent<RectTransform> ();
	}

	void Start()
	{
		HighlightForTime ();
	}

    #endregion

    public static readonly string RawResourceProductionLocId = "RawResourceProduction";
    public static readonly string RawResourceProductionMultiplayerLocId = "RawResourceProductionMultiplayer";

    #region

    /// <summary>
    /// An item that is not a Resource still replaces _currentObject.
    /// </summary>
    public override void UpdateData(object item)
	{
		_currentObject = item;

		if (item is Resource)
		{
			resource = item as Resource;

			if(IconImage.sprite == null)
				IconImage.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(resource.IconId, true, false, resource.DebugDescription);

			if (string.IsNullOrEmpty(ResourceNameLabel.text) || _currentObject != item)
				ResourceNameLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(resource.NameLocId);

			InventoryItem itemInInventory = CharpSingleton<InventoryBridge>.Instance.GetById(resource.Id);
			// With no inventory entry, the previous count text stays.
			if (itemInInventory != null)
			{
				CountLabel.text = CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(itemInInventory.Count);
			}

			Highlight ();
		}
	}

	#endregion

	private Resource resource;

	readonly private Color usualTextColor = new Color(0.40784313725490196f, 0.5490196078431373f, 0.6745098039215686f);

	bool isTimeHighlight = false;

	/// <summary>
	/// Skipped during a timed highlight. For each selected-modification result whose target is held
	/// in InventoryKeeper, it scans that modification's results for this resource. The first match
	/// turns the back green if positive, red if negative, and leaves both off if zero. A null
	/// result list stops the whole scan.
	/// </summary>
	void Highlight()
	{
		if (isTimeHighlight)
			return;

		ChangeBacks (false, false);

		EffectResults selecetdModificatonResults = SelectedModificationHolder.GetResults ();

		for (int j = 0; j < selecetdModificatonResults.Count; j++)
		{
			var selectedModEffect = selecetdModificatonResults [j];

			if (CharpSingleton<InventoryKeeper>.Instance.GetCountOf (selectedModEffect.TargetId) > 0)
			{
				Modification modification = CharpSingleton<ModificationsKeeper>.Instance.GetById (selectedModEffect.TargetId);

				if (modification == null)
					continue;

				EffectResults results = modification.GetEffectResults ();
				if (results == null)
					return;
				for(int i = 0; i < results.Count; i++)
				{
					EffectResult result = results [i];

					if (result.TargetId.Equals (resource.Id))
					{
						if (result.Add > 0) {
							ChangeBacks (false, true);
						} else if (result.Add < 0) {
							ChangeBacks (true, false);
						}

						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// TargetId is compared, ignoring case, with the displayed name text rather than the resource
	/// id; each match stops running coroutines and starts a fresh two-second window.
	/// </summary>
	void HighlightForTime()
	{
		EffectResults selecetdModificatonResults = SelectedModificationHolder.GetResults ();

		for (int i = 0; i < selecetdModificatonResults.Count; i++)
		{
			var result = selecetdModificatonResults [i];

			if(result.Add > 0 && result.TargetId.Equals(ResourceNameLabel.text, System.StringComparison.InvariantCultureIgnoreCase))
			{
				ChangeBacks (false, true);

				StopAllCoroutines ();

				isTimeHighlight = true;
				StartCoroutine (WaitToTurnOff ());
			}
		}
	}

	/// <summary>
	/// Size and position are read one frame after the highlight starts, then shared before the
	/// two-second wait.
	/// </summary>
	private IEnumerator WaitToTurnOff()
	{
		yield return null;

		ItemHeigth = transformComponent.sizeDelta.y;
		SelectedCraftItemPosY = transformComponent.anchoredPosition.y;

		CharpSingleton<EventController>.Instance.PostEvent ("CraftedItemSelected");

		yield return new WaitForSeconds (2f);

		ChangeBacks (false, false);

		isTimeHighlight = false;
	}

	public void OnEvent(string eventName)
	{
		if (eventName.Equals ("ItemCrafted")) {
			HighlightForTime();
		}
	}

	/// <summary>
	/// A red back switches both labels to white; otherwise they use the fixed usualTextColor.
	/// </summary>
	private void ChangeBacks(bool red, bool green)
	{
		RedBack.enabled = red;
		GreenBack.enabled = green;

		if (red) {
			ResourceNameLabel.color = Color.white;
			CountLabel.color = Color.white;
		} else {
			ResourceNameLabel.color = usualTextColor;
			CountLabel.color = usualTextColor;
		}
	}
}
