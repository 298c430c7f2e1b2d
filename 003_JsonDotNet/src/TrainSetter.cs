/*
 * Passes each state change to the base setter first, then to the train content.
 */
using UnityEngine;

public class TrainSetter : BuildingSetter {

	[SerializeField]
	private TrainContent trainContent;

	public override void SetState(State state) {
		base.SetState(state);
		trainContent.SetState(state);
	}

}
