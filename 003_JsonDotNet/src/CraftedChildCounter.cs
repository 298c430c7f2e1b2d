/*
 * UI component that calls WeHaveCraftedItems(true) whenever its rect resizes while it has at least
 * one child.
 */
using System;
using UnityEngine.EventSystems;

public class CraftedChildCounter : UIBehaviour {

	public Action<bool> WeHaveCraftedItems { get; set; }

	protected override void OnRectTransformDimensionsChange()
	{
		if(WeHaveCraftedItems != null && transform.childCount > 0)
		{
			WeHaveCraftedItems(true);
		}
	}
}
