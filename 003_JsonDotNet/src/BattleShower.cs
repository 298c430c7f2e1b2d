/*
 * Plays back a battle that BattleSystem computes. ShowBattleCoroutine opens a BattleInfoPopup on
 * its first run and then steps the enumerator from CalculateBattleResults. After each step it
 * copies the log text into the popup and waits before the next step. A skip request restarts the
 * coroutine on the same enumerator with a shorter wait, so rounds already shown are not replayed.
 * Reclaim and close events from the popup are passed to BattleSystem, and BattleSystem's lose
 * action is passed to the popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattleShower
{
	protected const string enemiesSubtitle = "Enemies:";
	protected const string youSubtitle = "You:";
	
	protected readonly BattleSystem _battleSystem;
	protected InfoPopup _popup;
	protected BattleInfoPopup _battlePopup;
	protected Coroutine battleCoroutime;
	/// <summary>
	/// Kept in a field so that a restarted coroutine continues from the current round instead of
	/// recalculating the battle.
	/// </summary>
	protected IEnumerator _battleResult;
	
	/// <summary>
	/// This is the wait in seconds after a step that added rewards; skipRoundSpeed and
	/// usualRoundSpeed are the waits per round when skipping and during normal playback.
	/// </summary>
	protected readonly float resultAddedSpeed = 0.1f;
	protected readonly float skipRoundSpeed = 0.2f;
	protected readonly float usualRoundSpeed = 3f;

	public BattleShower(BattleSystem battleSystem)
	{
		_battleSystem = battleSystem;
		_battleSystem.LoseAction += OnLoseAction;
		_battlePopup = null;
	}
	
	public void CloseBattleShower()
	{
		_battlePopup.ReclaimEvent -= OnReclaimEvent;
		_battlePopup.ClosePopupEvent -= OnClosePopupEvent;
	}

	public virtual void ShowBattleSelection() {
	}
	
	/// <summary>
	/// Only one InfoPopup stays open: the new popup is shown first and then the previous one is
	/// closed.
	/// </summary>
	protected T ShowPopup<T>(PopupsController.Type infoPopup) where T : InfoPopup {
		T res = UnitySingleton<PopupsController>.Instance.Show(infoPopup) as T;
		if (_popup != null) {
			_popup.Close();
		}
		_popup = res;
		return res;
	}
	
	/// <summary>
	/// A null result starts a new battle and opens the popup; passing the enumerator already in
	/// progress continues that battle.
	/// </summary>
	protected IEnumerator ShowBattleCoroutine(float roundSpeed, IEnumerator result = null) {
		if (result == null) {
			OnBattleStarts();
			_battleResult = _battleSystem.CalculateBattleResults();
		}

		while (_battleResult.MoveNext()) {
			_popup.SetText(_battleSystem.Result.LogText);
			if (_battleSystem.IsResultAdded) {
				_battlePopup.AddResources(_battleSystem._rewardResources);
				yield return new WaitForSeconds(resultAddedSpeed);
			} else { 
				yield return new WaitForSeconds(roundSpeed);
			}
		}
		OnBattleEnds();
	}
	
	#region events
	void OnSkipRounds() {
		UnitySingleton<App>.Instance.StopCoroutine(battleCoroutime);
		UnitySingleton<App>.Instance.StartCoroutine(ShowBattleCoroutine(skipRoundSpeed, _battleResult));
	}

	void OnReclaimEvent() {
		_battleSystem.Reclaim();
	}

	void OnClosePopupEvent() {
		_battleSystem.OnClose();
	}

	void OnBattleStarts() {
		_battlePopup = this.ShowPopup<BattleInfoPopup>(PopupsController.Type.BattleInfoPopup);
		_battlePopup.AllowToClose(false);
		_battlePopup.SkipRoundsEvent += OnSkipRounds;
		_battlePopup.ReclaimEvent += OnReclaimEvent;
		_battlePopup.ClosePopupEvent += OnClosePopupEvent;
	}
	
	void OnBattleEnds() {
		_battlePopup.AllowToClose(true);
		_battlePopup.SkipRoundsEvent -= OnSkipRounds;
		UnitySingleton<AppAudioSource>.Instance.StopBattleMusic();
	}

	void OnLoseAction(string effect) {
		_battlePopup.OnLooseAction(effect);
	}
	#endregion
}
