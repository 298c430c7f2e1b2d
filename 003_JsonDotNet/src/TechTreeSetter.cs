/*
 * Keeps the selected background always on rather than toggled, and passes the first-time-show flag
 * on to the count label and the open-tech button.
 */
using UnityEngine;

public class TechTreeSetter : BuildingSetter {

	[SerializeField]
	private OpenTechHintCellButton openTechButton;

	protected virtual void OnEnable() {
		_iconAndNameView.ShouldSwitchSelectedBackState = false;
		_iconAndNameView.selectedBack.enabled = true;
	}

	public override void FirstTimeShow(bool isShow) {
		base.FirstTimeShow(isShow);
		_countLabelView.needAdditionalSetup = isShow;
		openTechButton.NeedAdditionalSetup = isShow;
	}

}
