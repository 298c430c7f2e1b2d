/*
 * Ordered steps with a cursor. NextStep returns the step at Step and advances, or returns null
 * once finished. The first step's rule activates the stage.
 */
using System.Collections.Generic;

public class TutorialStage
{
	private List<TutorialStep> StageSteps
	{
		get;
		set;
	}

	public int Step
	{
		get;
		private set;
	}

	public bool Finished
	{
		get
		{
			return Step >= StageSteps.Count;
		}
	}

	public TutorialStage()
	{
		StageSteps = new List<TutorialStep>();
	}

	public void Add(TutorialStep step)
	{
		StageSteps.Add(step);
	}

	public bool CheckActivationRule()
	{
		return CharpSingleton<RulesKeeper>.Instance.CheckAllRules(StageSteps[0].TriggerRuleId);
	}

	public TutorialStep NextStep()
	{
		TutorialStep result = null;
		if (!Finished)
		{
			result = StageSteps[Step];
			// Step only grows and never resets: with three steps, calls return steps 0, 1 and 2,
			// then null.
			Step++;
		}
		return result;
	}
}
