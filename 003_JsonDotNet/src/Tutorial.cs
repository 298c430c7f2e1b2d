/*
 * Runs staged tutorials. Init groups the TutorialKeeper steps into stages by step Id and hooks
 * item additions to CheckTutorialStage. When no stage is active, the first stage whose rule passes
 * becomes active and NextStageStep starts it. Update then polls the step's action and advances
 * once that action returns true. Each advance applies the old step's end effect and the new step's
 * start effect, then builds the new action by reflection. A null step ends the stage and clears
 * all active state. DisableTutorial only pauses the polling.
 */
using Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tutorial : CharpSingleton<Tutorial>
{
	private readonly List<TutorialStage> _tutorialStages;

	private TutorialStage _activeStage;

	private TutorialAction _activeAction;

	private bool disableTutorial;

	public TutorialStep ActiveStep
	{
		get;
		private set;
	}

	public bool DisableTutorial
	{
		get
		{
			return disableTutorial;
		}
		set
		{
			disableTutorial = value;
		}
	}

	public event Action<TutorialStep> StepStarted;

	public event Action StageFinished;

	public event Action StageStarted;

	public event Action FirstBattleBegin;

	public Tutorial()
	{
		_tutorialStages = new List<TutorialStage>();
	}

	public void Init()
	{
		List<TutorialStep> list = CharpSingleton<TutorialKeeper>.Instance.ToList();
		// Steps sharing an Id join one stage in keeper order, so Id names a whole stage, not one
		// step.
		Dictionary<string, TutorialStage> dictionary = new Dictionary<string, TutorialStage>();
		foreach (TutorialStep item in list)
		{
			if (!dictionary.ContainsKey(item.Id))
			{
				dictionary[item.Id] = new TutorialStage();
			}
			dictionary[item.Id].Add(item);
		}
		// Dictionary order is unspecified, so CheckTutorialStage may try stages in an order other
		// than the keeper's.
		_tutorialStages.AddRange(from p in dictionary
		select p.Value);
		CharpSingleton<InventoryBridge>.Instance.OnAddItem.AddListener(OnItemAdded);
	}

	private void OnItemAdded(KeeperItem item)
	{
		if (item != null)
		{
			CheckTutorialStage();
		}
	}

	public void Update()
	{
		// A step whose action is null never advances here; it needs an outside NextStageStep call.
		if (_activeAction != null && !disableTutorial && _activeAction.CheckTutorialAction() && _activeStage != null)
		{
			NextStageStep();
		}
	}

	public void CheckTutorialStage()
	{
		// Only the first passing stage activates, because CheckStage skips every stage once
		// _activeStage is set. A finished stage whose rule still passes is activated again and
		// ends at once, raising StageStarted and then StageFinished.
		foreach (TutorialStage tutorialStage in _tutorialStages)
		{
			CheckStage(tutorialStage);
		}
	}

	private void CheckStage(TutorialStage stage)
	{
		if (_activeStage == null && stage.CheckActivationRule())
		{
			ActivateStage(stage);
		}
	}

	private void ActivateStage(TutorialStage stage)
	{
		_activeStage = stage;
		if (this.StageStarted != null)
		{
			this.StageStarted();
		}
		NextStageStep();
	}

	public void NextStageStep()
	{
		// Runs while ActiveStep still holds the outgoing step, so its end effect is applied before
		// the cursor moves.
		TryUseLastStepEndEffect();
		TutorialStep tutorialStep = _activeStage.NextStep();
		// These three checks run before ActiveStep changes and accept a null step.
		CheckFirstBattleStarts(tutorialStep);
		CheckExpeditionTutorialStart(tutorialStep);
		CheckAgeAdvanceSecondStep(tutorialStep);
		if (tutorialStep != null)
		{
			ActiveStep = tutorialStep;
			// ActiveStep is already the new step, so this applies the new step's start effect.
			TryUseLastStepStartEffect();
			// Null when ActionType is empty or cannot be resolved to a type.
			_activeAction = CreateAction(tutorialStep);
			if (this.StepStarted != null)
			{
				this.StepStarted(tutorialStep);
			}
		}
		else
		{
			if (this.StageFinished != null)
			{
				this.StageFinished();
			}
			_activeAction = null;
			_activeStage = null;
			ActiveStep = null;
		}
	}

	private void TryUseLastStepEndEffect()
	{
		if (ActiveStep != null)
		{
			TryUseLastStepEffect(ActiveStep.EndEffectId, true);
		}
	}

	private void TryUseLastStepStartEffect()
	{
		if (ActiveStep != null)
		{
			TryUseLastStepEffect(ActiveStep.StartEffectId, false);
		}
	}

	/// <summary>
	/// Only the end-effect path (isLast true) calls CheckQuestStep, and only when the effect id
	/// resolves.
	/// </summary>
	private void TryUseLastStepEffect(string effectId, bool isLast)
	{
		if (!string.IsNullOrEmpty(effectId))
		{
			Effect byId = CharpSingleton<EffectsKeeper>.Instance.GetById(effectId);
			if (byId != null)
			{
				CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(byId, true);
				if (isLast)
				{
					CheckQuestStep(ActiveStep);
				}
			}
		}
	}

	private TutorialAction CreateAction(TutorialStep step)
	{
		string actionType = step.ActionType;
		if (string.IsNullOrEmpty(actionType))
		{
			return null;
		}
		// Without an assembly-qualified name, Type.GetType searches only the calling assembly and
		// the core library; "TappedAction", for example, resolves here.
		Type type = Type.GetType(actionType);
		if (type == null)
		{
			return null;
		}
		// The type needs a public constructor taking one string, or this throws. A type not
		// derived from TutorialAction gives null.
		TutorialAction tutorialAction = Activator.CreateInstance(type, new object[1]
		{
			step.ActionData
		}) as TutorialAction;
		return tutorialAction;
	}

	private void CheckFirstBattleStarts(TutorialStep step)
	{
		// StepNumber is a float: expedition step 23 raises FirstBattleBegin, and step 22 moves to
		// the military window.
		if (step != null && step.Id.Equals("expedition_tutorial") && step.StepNumber == 23f && this.FirstBattleBegin != null)
		{
			this.FirstBattleBegin();
		}
	}

	private void CheckExpeditionTutorialStart(TutorialStep step)
	{
		if (step != null && step.Id.Equals("expedition_tutorial") && step.StepNumber == 22f)
		{
			Analytics.MonoSingleton<NavigationPanel>.Instance.MoveToMilitaryWindow();
		}
	}

	private void CheckAgeAdvanceSecondStep(TutorialStep step)
	{
		if (step != null && step.Id.Equals("age_advancement_tutorial_2") && step.StepNumber == 10f)
		{
			CharpSingleton<InventoryBridge>.Instance.AddToInventory("!Store_tab", 1f, null);
			Analytics.MonoSingleton<NavigationPanel>.Instance.UpdateActiveTabs();
		}
	}

	private void CheckQuestStep(TutorialStep step)
	{
		if (step != null && step.Id.Equals("building_tutorial") && step.StepNumber == 8f)
		{
			UnitySingleton<App>.Instance.StartCoroutine(StartCheckingQuests());
		}
	}

	private IEnumerator StartCheckingQuests()
	{
		// Waits 0.1 s because, called inside NextStageStep, _activeStage is still set and
		// CheckStage would skip every stage.
		yield return new WaitForSeconds(0.1f);
		CheckTutorialStage();
	}
}
