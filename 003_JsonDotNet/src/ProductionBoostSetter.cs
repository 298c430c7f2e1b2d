/*
 * Shows a countdown and glow while the inventory holds boost-tagged items with expiration dates,
 * hiding its object otherwise. It starts hidden, recomputes on every addition and reports each
 * state through ActivateBoostEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ProductionBoostSetter : MonoBehaviour
{
	[SerializeField] private Text TimeText;
	[SerializeField] private Image BoostGlow;

	public Action<bool> ActivateBoostEvent; //true - become active, false - become inActive

	private List<DateTime> _boostsEndTimes;

	private string prodText;

	void Start()
	{
		Activate(false);
		// The listener stays registered while the object is inactive, so a later addition can show
		// it again.
		InventoryBridge.Instance.OnAddItem.AddListener(AddItemListener);
	}

	private void AddItemListener(KeeperItem item)
	{
		List<InventoryItem> allBoosts = InventoryBridge.Instance.GetAllByTag("boost");
		bool hasActiveBoost = false;
		_boostsEndTimes = new List<DateTime>();
		foreach (InventoryItem boost in allBoosts)
		{
			_boostsEndTimes.AddRange(boost.ExpirationDates);
		}

		// Any stored expiration date counts as active; dates are not compared with the current
		// time here.
		if (_boostsEndTimes.Count > 0)
		{
			hasActiveBoost = true;
			SetBoostTime(_boostsEndTimes);
		}

		Activate(hasActiveBoost);
	}

	private void SetBoostTime(List<DateTime> expirationDates)
	{
		var timeTicksSum = 0L;

		if (expirationDates.Count < 0) return;
		if (expirationDates[0].Year < 2000) return;
		var durationTime = new TimeSpan();
		for (int i = 0; i < expirationDates.Count; i++)
		{
			durationTime = expirationDates[i] - DateTime.Now;
			// Duration makes the span non-negative, so a date already passed still yields a
			// positive time.
			durationTime = durationTime.Duration();
			timeTicksSum += durationTime.Ticks;
		}

		// Hours appear only when at least one: 1h 5m 3s gives "1:05:03", 4m 7s gives "4:07".
		prodText = (int)durationTime.TotalHours > 0
			? string.Format("{0}:{1:00}:{2:00}", (int)durationTime.TotalHours, durationTime.Minutes, durationTime.Seconds)
			: string.Format("{0}:{1:00}", durationTime.Minutes, durationTime.Seconds);

		TimeText.text = prodText;
	}

	private void Activate(bool isActive)
	{
		BoostGlow.enabled = isActive;
		gameObject.SetActive(isActive);
		if (ActivateBoostEvent != null) ActivateBoostEvent(isActive);
	}
}
