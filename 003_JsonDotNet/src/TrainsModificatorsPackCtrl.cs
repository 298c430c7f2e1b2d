/*
 * Single-slot pack: it counts its own children minus one and is full at exactly one.
 */
using UnityEngine;

public class TrainsModificatorsPackCtrl : ModificatorsPackCtrl {
	public new const int MAX_CHILD_COUNT = 1;

	public override int childCount {
		get {
			return base.transform.childCount-1;
		}
	}

	public override bool isFull {
		get {
			return childCount == 1;
		}
	}
}
