/*
 * Navigation tab button whose visibility follows its modification's activation rule and which, for
 * the "!Buildings_tab" id, shows a boost animation driven by static and Tapjoy events.
 * Subscriptions are made on enable and removed on disable, and the animation is switched off both
 * times.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabButton : MonoBehaviour {
	
	public string TabId = string.Empty;

	/// <summary>
	/// Static, so shared by every tab: Unlocked plays once per tab id for as long as the list
	/// lives.
	/// </summary>
	public static List<string> AlreadyUnlockedTabs = new List<string>();
	NavigationButtonView _view;
    bool isShowBoost;
	void OnEnable() {
        isShowBoost = true;
        OpenHintCellButton.SetBigBoostAnim += OnSetBigBoostAnim;
        BuildingsWindow.HideBigBoostAnim += OnCloseCreatedBoost;
        TapjoyService.Instance.CreateNewBoostEvent += OnCreateNewBoost;
        TapjoyService.Instance.CloseCreatedBoostEvent += OnCloseCreatedBoost;
        OnSetBigBoostAnim(false);
    }

    void OnDisable() {
        isShowBoost = true;
        OpenHintCellButton.SetBigBoostAnim -= OnSetBigBoostAnim;
        BuildingsWindow.HideBigBoostAnim -= OnCloseCreatedBoost;
        if(TapjoyService.Instance != null) {
            TapjoyService.Instance.CreateNewBoostEvent -= OnCreateNewBoost;
            TapjoyService.Instance.CloseCreatedBoostEvent -= OnCloseCreatedBoost;
        }
        OnSetBigBoostAnim(false);
    }

	void Awake() {
		_view = GetComponent<NavigationButtonView>();
	}
	
	/// <summary>
	/// An empty TabId or an unknown modification leaves the button as it is; otherwise every call
	/// shows or hides it by the rule.
	/// </summary>
	public void CheckActivationRule() {
		if(TabId == string.Empty) {
			return;
		}
		Modification modification = CharpSingleton<ModificationsKeeper>.Instance
			.GetById(TabId); 
		if(modification != null) {
			Rule activationRules = modification.GetActivationRule();
			bool canActivate = activationRules.Try();
			if(canActivate && !AlreadyUnlockedTabs.Contains(TabId)) {
				AlreadyUnlockedTabs.Add(TabId);
				GetComponent<NavigationButtonView>().Unlocked();
			}
			gameObject.SetActive(canActivate);
		}
	}

    /// <summary>
    /// After OnCloseCreatedBoost clears isShowBoost, SetBigBoostAnim calls are ignored until
    /// OnCreateNewBoost or a re-enable sets it again.
    /// </summary>
    private void OnSetBigBoostAnim(bool isShow) {
        if(TabId == "!Buildings_tab" && isShowBoost) {
            _view.SetBoostAnimObjState(isShow);
        }
    }

    /// <summary>
    /// Only reacts while a panel other than "Building" is selected.
    /// </summary>
    private void OnCreateNewBoost() {
        NavigationButtonView selectedPanel = NavigationPanel.Instance.SelectedButton();
        if(TabId == "!Buildings_tab" &&
            selectedPanel != null &&
            selectedPanel.name != "Building") {
            isShowBoost = true;
            _view.SetBoostAnimObjState(TapjoyService.Instance.IsBoostAvailable);
        }
    }

    private void OnCloseCreatedBoost() {
        isShowBoost = false;
        NavigationButtonView selectedPanel = NavigationPanel.Instance.SelectedButton();
        if(TabId == "!Buildings_tab" &&
            selectedPanel != null &&
            selectedPanel.name != "Building") {
            _view.SetBoostAnimObjState(false);
        }
    }
}
