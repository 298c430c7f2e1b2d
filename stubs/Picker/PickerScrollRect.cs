// Replacement for the Picker plug-in (a scrolling picker UI control): its items are the content's
// children; one is selected. ScrollTo selects an item; UpdateLayout re-reads the children.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
	public class PickerItem : MonoBehaviour { }

	public class PickerScrollRect : ScrollRect
	{
		private readonly List<GameObject> _items = new List<GameObject>();
		private int _selected;

		public GameObject GetSelectedItem()
		{
			UpdateLayout();
			return _items.Count == 0 ? null : _items[_selected];
		}

		public void ScrollTo(PickerItem item, bool immediate)
		{
			UpdateLayout();
			var index = item == null ? -1 : _items.IndexOf(item.gameObject);
			if (index >= 0) _selected = index;
		}

		public void UpdateLayout()
		{
			var selected = _items.Count == 0 ? null : _items[_selected];
			_items.Clear();
			foreach (Transform child in content)
				if (child.gameObject.activeSelf && !child.gameObject.destroyed) _items.Add(child.gameObject);
			var index = selected == null ? -1 : _items.IndexOf(selected);
			_selected = index >= 0 ? index : 0;
		}
	}
}
