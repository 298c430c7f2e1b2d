/*
 * When the object starts, its Text label gets the localized string keyed by the GameObject's name.
 * The label is looked up on this object first and then on its direct children.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

public class AutoTextLocalizer : MonoBehaviour
{
	private void Start ()
	{
		Text targetText = FindText(transform);
		if (targetText)
		{
			targetText.text = LocalizationKeeper.Instance.Localize(gameObject.name);
		}
	}

    private Text FindText(Transform t)
	{
		Text text = GetComponent<Text>();
		if (text  != null)
		{
			return text;
		}

		foreach (Transform child in t)
		{
			// A child that has its own AutoTextLocalizer is skipped, since that child localizes
			// its own label in its own Start.
			if (!child.GetComponent<AutoTextLocalizer>())
			{
				text = child.GetComponent<Text>();
			}

			if (text)
			{
				break;
			}
		}

		return text;
	}
	
	/// <summary>
	/// Walks up the base-type chain until a public property with this name is found, or returns
	/// null.
	/// </summary>
	private PropertyInfo GetPropertyInBase(System.Type type, string pName)
	{
		PropertyInfo propertyInfo = type.GetProperty(pName);

		while (propertyInfo == null && type.BaseType != null)
		{
			type = type.BaseType;
			propertyInfo = type.GetProperty(pName);
		}
		return propertyInfo;
	}
}
