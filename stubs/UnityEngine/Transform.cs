// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent and children in
// sibling order, lookup by path, stored positions, scales, anchors and sizes. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] private Transform _parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			// World position here is the sum of the local positions up the chain. Unity also
			// applies the parents' rotation and scale, so a child of a rotated or scaled parent
			// lands elsewhere in Unity.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Vector3 eulerAngles
		{
			get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent) return;
			var world = position;
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) position = world;
			PlayerLoop.Refresh(gameObject);
		}

		internal void Detach()
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = null;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string name)
		{
			var current = this;
			foreach (var part in name.Split('/'))
			{
				current = current.children.Find(c => c.gameObject.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public int GetSiblingIndex()
		{
			// A root reports 0 here, whereas Unity gives its index among the scene's root objects.
			return _parent == null ? 0 : _parent.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>
		/// This only subtracts this transform's world position. Unity also undoes rotation and
		/// scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return position - this.position;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchoredPosition { get; set; }
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		private Vector2 ParentSize
		{
			get
			{
				var p = parent as RectTransform;
				return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
			}
		}

		public Rect rect
		{
			get
			{
				var size = Vector2.Scale(ParentSize, anchorMax - anchorMin) + sizeDelta;
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				var max = offsetMax;
				sizeDelta = max - value;
				anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				var min = offsetMin;
				sizeDelta = value - min;
				anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var d = sizeDelta;
			var i = (int)axis;
			d[i] = size - ParentSize[i] * (anchorMax[i] - anchorMin[i]);
			sizeDelta = d;
		}

		/// <summary>
		/// The corners are the rect offset by the world position, with no rotation or scale, unlike
		/// Unity. The order is the same as Unity's: bottom-left, top-left, top-right, bottom-right.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			var p = position;
			fourCornersArray[0] = p + new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = p + new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = p + new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = p + new Vector3(r.x + r.width, r.y, 0f);
		}
	}
}
