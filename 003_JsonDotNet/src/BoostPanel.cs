using UnityEngine;

/// <summary>
/// The boost strip of a hint panel: shows whether the boost runs or is offered.
/// </summary>
public class BoostPanel : MonoBehaviour
{
	public GameObject BoostActive;
	public GameObject BoostOffered;

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public void SetBoostActive(bool isBoostActive, Modification modification)
	{
		BoostActive.SetActive(isBoostActive);
		BoostOffered.SetActive(!isBoostActive);
	}
}
