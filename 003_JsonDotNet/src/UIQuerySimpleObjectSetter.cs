/*
 * Binds an object to the UI by reflection. For each public field of the item, a child with the
 * same name that has a Text shows the field value as a string. Fields with no matching child, and
 * children without a Text, are skipped.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class UIQuerySimpleObjectSetter : UIQuerryBaseObjectSetter
{
	public override void UpdateData(object item) {
		_currentObject = item;
        FieldInfo[] fis = _currentObject.GetType().GetFields();
        
		foreach (FieldInfo fi in fis) {
			Transform tr = transform.FindChild(fi.Name);
			if (tr == null) {
				continue;
			}
			
			// Text
			Text lb = tr.GetComponent<Text>();
			if (lb != null) {
				lb.text = fi.GetValue(item).ToString();
				continue;
			}
		}
	}
}
