/*
 * Contract for UI items bound to a result object. HighlightModification uses GetResultObject and
 * GetGameObject.
 */
using UnityEngine;

public interface IQueryObjectSetter
{
	object GetResultObject();

	void UpdateData(object item);

	void SelfDestroy();

	GameObject GetGameObject();

	void FirstTimeShow(bool isShow);

	void Selected(bool isSelected);

	void BuySuccess();
}
