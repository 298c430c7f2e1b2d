/*
 * Tracks the current tutorial step while enabled, subscribing on enable and unsubscribing on
 * disable. The stored step is replaced only when the loc id changes.
 */
using UnityEngine;

public class ScrollContentHelper : MonoBehaviour
{
    private TutorialStep currStep;

    private void OnEnable()
    {
        CharpSingleton<Tutorial>.Instance.StepStarted += OnStepStarted;
    }

    private void OnDisable()
    {
        CharpSingleton<Tutorial>.Instance.StepStarted -= OnStepStarted;
    }

    private void OnStepStarted(TutorialStep step)
    {
        if (currStep != null && currStep.LocId != step.LocId || currStep == null)
        {
            currStep = step;
        }
    }
}
