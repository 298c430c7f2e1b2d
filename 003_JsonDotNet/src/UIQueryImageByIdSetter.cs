using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implementation, that sets sprite to all items that has name of this fields Image object in heirarchy.
/// </summary>
public class UIQueryImageByIdSetter : UIQuerryBaseObjectSetter
{
	public override void UpdateData(object item)
	{
		_currentObject = item;

		// Only public instance fields of the item's runtime type are used; properties are ignored.
		FieldInfo[] fields = _currentObject.GetType().GetFields();

		foreach (FieldInfo field in fields)
		{
			// Matches a direct child named exactly like the field. Fields with no such child, or
			// whose child has no Image, are skipped.
			Transform gameObject = transform.FindChild(field.Name);

			if (gameObject == null)
			{
				continue;
			}

			Image image = gameObject.GetComponent<Image>();

			if (image != null)
			{
				// The field's value as text is the sprite id; a null field value throws here.
				var sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(field.GetValue(item).ToString());

				image.sprite = sprite;
			}
		}
	}


}
