/*
 * Runs the train trade panel. TradeClick opens a popup listing the buy ids from the "train" trades
 * plus a "STOP TRADING" entry, and the chosen id is stored. UpdateView then shows the trade ratio
 * per coin and the resource icons, or hides both rows and clears the labels when "STOP TRADING" is
 * selected. SetState shows the get-resource panel only in the two purchased states.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainContent : MonoBehaviour
{
	public Text ResourceText;
	public Text ResourceCountText;
	private string _selectedResourceId;
	private ResourceToGetPopup _popup;

	public Image ResourceIcon;
	public Image CoinIcon;

	public GameObject ResourceRoot_1;
	public GameObject ResourceRoot_2;

	[SerializeField]
	private GameObject getResPanel;

	private void Start ()
	{
		// "STOP TRADING" is the default, set only when nothing is selected yet; only in that case
		// does Start draw the view.
		if (string.IsNullOrEmpty(_selectedResourceId))
		{
			_selectedResourceId = "STOP TRADING";

			UpdateView();
		}
	}

	public void SetState(BuildingSetter.State state)
	{
	    if (state == BuildingSetter.State.PurchasedAndCanAfford || state == BuildingSetter.State.PurchasedAndCannotAfford)
	    {
            getResPanel.SetActive(true);
	    }
	    else
	    {
            getResPanel.SetActive(false);
        }
	}

	public void TradeClick()
	{
        AppAudioSource.Instance.PlayDefaultSound();
		_popup = PopupsController.Instance.Show(PopupsController.Type.ResourceToGetPopup) as ResourceToGetPopup;
		// The handler stores the chosen id and redraws the view.
		_popup.ResourceSelected += PopupOnResourceSelected;

		foreach (TradeRatio tradeRatio in TradeKeeper.Instance.GetAllById("train"))
		{
			_popup.Add(tradeRatio.BuyId);
		}
		_popup.Add("STOP TRADING");

		// The label briefly shows the raw id until a selection triggers UpdateView.
		ResourceText.text = GetSelectedResourceId();
	}

	public void ResourceSelectionClick()
	{
	}

	private void PopupOnResourceSelected(string selectedResource)
	{
        _selectedResourceId = selectedResource;
        UpdateView();
    }

	private void UpdateView()
	{
		ResourceText.text = GetSelectedResourceId();

		// At this point the label holds the selected id, so this compares the selection with the
		// "STOP TRADING" entry.
		if (ResourceText.text == "STOP TRADING")
		{
			ResourceCountText.text = string.Empty;
			ResourceText.text = string.Empty;
			ResourceRoot_1.SetActive(false);
			ResourceRoot_2.SetActive(false);
		}
		else
		{
			float ratio = TradeKeeper.Instance.GetTrainTradeRatio(GetSelectedResourceId());

			// For example, a ratio of 2.5 displays as "2.5 per coin".
			ResourceCountText.text = string.Format("{0} per coin", ratio);
			ResourceRoot_1.SetActive(true);
			ResourceRoot_2.SetActive(true);
		}

		// The lookup also runs for "STOP TRADING"; when the keeper returns null, both icons are
		// hidden. Both icons show the selected resource's icon.
		Resource resource = ResourcesKeeper.Instance.GetById(GetSelectedResourceId());

		if (resource != null)
		{
			ResourceIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById(resource.IconId);
			CoinIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById(resource.IconId);
			ResourceIcon.enabled = true;
			CoinIcon.enabled = true;
		}
		else
		{
			ResourceIcon.enabled = false;
			CoinIcon.enabled = false;
		}
	}

	private string GetSelectedResourceId()
	{
		return _selectedResourceId;
	}
}
