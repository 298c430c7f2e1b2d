/*
 * Casino hub window that switches between three sibling tabs: the main menu, the coin-flip bet
 * game and the tiles card game. Only one tab is active at a time. Opening either game plays the
 * default sound, sets that game's played flag on PlayerData, deactivates its highlight effect and
 * marks a popup as open on PopupsController.
 */
using UnityEngine;

public class CasinoWindow : ModificationWindowBehaviour {
    public RectTransform MainTab, BetGameTab, TilesGameTab;

    [SerializeField] private NewIconWithParticles tileGameEffect;
    [SerializeField] private NewIconWithParticles flipGameEffect;

    /// <summary>
    /// The window always starts on the main tab, whatever state the tabs were left in the scene.
    /// </summary>
    private void Start() {
        OpenMainScreen();
    }

    public void OpenMainScreen() {
        MainTab.gameObject.SetActive(true);
        BetGameTab.gameObject.SetActive(false);
        TilesGameTab.gameObject.SetActive(false);
    }

    public void OpenBetGame() {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        PlayerData.Instance.CoinFlipGamePlayed = true;
        flipGameEffect.Diactivate();
        MainTab.gameObject.SetActive(false);
        BetGameTab.gameObject.SetActive(true);
        TilesGameTab.gameObject.SetActive(false);
        // The flag is set only when a game tab is opened; the tile game's Escape handler clears it
        // again.
        UnitySingleton<PopupsController>.Instance.SomePopupOpened = true;
    }

    public void OpenTilesGame() {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        PlayerData.Instance.TilesCardsGamePlayed = true;
        tileGameEffect.Diactivate();
        MainTab.gameObject.SetActive(false);
        BetGameTab.gameObject.SetActive(false);
        TilesGameTab.gameObject.SetActive(true);
        UnitySingleton<PopupsController>.Instance.SomePopupOpened = true;
    }

    protected override string GetTextId() {
        return "casino_info";
    }
}
