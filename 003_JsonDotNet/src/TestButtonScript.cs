/*
 * Button handler that hides its own GameObject when clicked.
 */
using UnityEngine;

public class TestButtonScript : MonoBehaviour
{
public TestButtonScript()
{
}


	public void OnButtonClicked()
	{
		gameObject.SetActive (false);
   	}
}
