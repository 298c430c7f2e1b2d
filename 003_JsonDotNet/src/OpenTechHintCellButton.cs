/*
 * Cell button whose selection animation swaps the plain and selected backgrounds. Every LateUpdate
 * it re-applies the number mask, and the number background too unless NeedAdditionalSetup is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenTechHintCellButton : OpenHintCellButton
{
    public Image Background, BackgroundSelected, BackgroundNumberSelected, BackgroundNumberMask;
    public bool NeedAdditionalSetup = false;

    private bool _forward;

    private void OnEnable()
    {
        // Starts unselected each time it is enabled.
        PlaySelectionAnim(false);
    }

    public override void PlaySelectionAnim(bool forward)
    {
        Background.gameObject.SetActive(!forward);
        BackgroundSelected.gameObject.SetActive(forward);
		BackgroundNumberSelected.enabled = !forward;
        _forward = forward;
    }

    void LateUpdate () 
    {
        if (!NeedAdditionalSetup)
        {
			BackgroundNumberSelected.enabled = !_forward;
        }

	    BackgroundNumberMask.enabled = _forward;
    }
}
