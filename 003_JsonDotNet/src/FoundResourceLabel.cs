/*
 * Holds the inspector-set references for a label's resource text, icon and amount text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoundResourceLabel : MonoBehaviour 
{
	[SerializeField] public Text resources;
	[SerializeField] public Image icon;
	[SerializeField] public Text ammount;
}
