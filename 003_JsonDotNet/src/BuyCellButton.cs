/*
 * On click, reads the Modification bound to this object's query setter and calls
 * TryDoEffect(false) on it.
 */
using UnityEngine.UI;

public class BuyCellButton : UnityEngine.MonoBehaviour
{
	public void OnButtonClick() {
		IQueryObjectSetter setter = GetComponent<IQueryObjectSetter>();
		Modification m = setter.GetResultObject() as Modification;
		m.TryDoEffect(false);
	}
}
