/*
 * Top bar singleton that shows the current age's icon and name and the diamond count. Init must be
 * called to draw it the first time and to subscribe to age changes and item additions. Its buttons
 * route to the quest window, the settings popup and the shop, each with the default sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TopBar : UnitySingleton<TopBar>
{
    public Text DiamondsCountLabel;
    /// <summary>
    /// Despite its name, this is appended after IconId, so "stone" becomes "stone_icon".
    /// </summary>
    private const string ageIconPrefix = "_icon";

    [SerializeField] private Text ageLabel;
    [SerializeField] private Image ageImage;
    [SerializeField] private QuestsWindow questsWindow;
    int _clicksCount = 0;
    private float _elapsed = 0;

    public void Init()
    {
        UpdateView();
        Age.Instance.AgeChanged += AgeChanged;
        // Any added item refreshes the whole bar, not just the diamond count.
        InventoryBridge.Instance.OnAddItem.AddListener(i => UpdateView());
    }

    private void Update()
    {
        // Only counts from 1 to 4 decay, losing one click per 1.5 seconds of accumulated time; at
        // 5 or more the count stays put.
        if (_clicksCount < 5 && _clicksCount > 0)
        {
            _elapsed += Time.deltaTime;
            if (_elapsed >= 1.5f)
            {
                _elapsed -= 1.5f;
                _clicksCount--;
            }
        }
    }

    public void OnAgeClicked() 
    {
        Analytics.MonoSingleton<NavigationPanel>.Instance.MoveToQuestWindow();
        questsWindow.OnStatsButtonClicked();
        AppAudioSource.Instance.PlayDefaultSound();
    }

    public void OnCheatClicked()
    {
    }

    public void OnSettingsClicked()
    {
        PopupsController.Instance.Show("SettingsPopup");
        AppAudioSource.Instance.PlayDefaultSound();
    }

    public void OnDiamondsClicked(NavigationButtonView btn)
    {
        Analytics.MonoSingleton<NavigationPanel>.Instance.OnClickShopButton(btn);
        AppAudioSource.Instance.PlayDefaultSound();
    }

    private void AgeChanged(Modification modification)
    {
        UpdateView();
    }

    public void UpdateView()
    {
        ageImage.sprite = GameResourcesKeeper.Instance.GetSpriteById(Age.Instance.CurrentAge.IconId + ageIconPrefix);
        ageLabel.text = LocalizationKeeper.Instance.Localize(Age.Instance.CurrentAge.NameLocId);
        // The diamond count is read from the inventory's "diamond" item and shown with default
        // float formatting.
        DiamondsCountLabel.text = InventoryBridge.Instance.GetCountOf("diamond").ToString();
    }
}
