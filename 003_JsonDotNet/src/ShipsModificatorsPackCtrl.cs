/*
 * Pack whose Add always reorders the hint container: first when the pack isn't its parent's first
 * child, last otherwise, ignoring useAllDirectionsExpanding.
 */
using UnityEngine;

public class ShipsModificatorsPackCtrl : ModificatorsPackCtrl {

	public override void Add(Transform tr) {
	    tr.SetParent(_layout.transform, false);
	    var siblingIndex = transform.GetSiblingIndex();

	    if (siblingIndex > 0) {
	        // ReSharper disable once PossibleNullReferenceException
	        _hintContainer.SetAsFirstSibling();
	    }
	    else {
	        // ReSharper disable once PossibleNullReferenceException
	        _hintContainer.SetAsLastSibling();
	    }
	}
}
