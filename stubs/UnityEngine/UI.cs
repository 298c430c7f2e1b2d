// Stand-in for UnityEngine.UI and UnityEngine.EventSystems (Unity engine): the controls keep their
// state and raise their events (Button.onClick, Toggle.isOn -> onValueChanged, InputField.text ->
// onValueChanged); drawing and layout keep state only.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IEventSystemHandler { }

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
		protected virtual void OnRectTransformDimensionsChange() { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		private Material _material;

		/// <summary>The graphic's material; the default UI material when none is set.</summary>
		public virtual Material material
		{
			// Each graphic creates its own Material here, whereas Unity hands back one shared
			// default UI material.
			get { return _material ?? (_material = new Material { name = "Default UI Material" }); }
			set { _material = value; }
		}
		public virtual Material materialForRendering { get { return material; } }
		public virtual bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public virtual void SetAllDirty() { }
		public virtual void SetMaterialDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;
		public TextGenerator cachedTextGenerator { get { return new TextGenerator(() => text); } }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }

		public Image image
		{
			// Unity's image returns only targetGraphic as an Image. This stub also falls back to
			// an Image component on the same object.
			get { return targetGraphic as Image ?? GetComponent<Image>(); }
			set { targetGraphic = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[NonSerialized] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return _onClick ?? (_onClick = new ButtonClickedEvent()); }
			set { _onClick = value; }
		}

		/// <summary>A tap on the button: it clicks when it is active and interactable.</summary>
		public void Click()
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[NonSerialized] private ToggleEvent _onValueChanged = new ToggleEvent();
		private bool _isOn;

		public ToggleEvent onValueChanged
		{
			get { return _onValueChanged ?? (_onValueChanged = new ToggleEvent()); }
			set { _onValueChanged = value; }
		}

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[NonSerialized] private OnChangeEvent _onValueChanged = new OnChangeEvent();
		[NonSerialized] private SubmitEvent _onEndEdit = new SubmitEvent();
		private string _text = "";

		public OnChangeEvent onValueChanged
		{
			get { return _onValueChanged ?? (_onValueChanged = new OnChangeEvent()); }
			set { _onValueChanged = value; }
		}

		public OnChangeEvent onValueChange
		{
			get { return onValueChanged; }
			set { onValueChanged = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return _onEndEdit ?? (_onEndEdit = new SubmitEvent()); }
			set { _onEndEdit = value; }
		}

		/// <summary>The Text that shows what is typed.</summary>
		public Text textComponent;

		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? "";
				if (textComponent != null) textComponent.text = value;
				if (_text == value) return;
				_text = value;
				onValueChanged.Invoke(value);
			}
		}

		/// <summary>The player types the whole text and leaves the field.</summary>
		public void Type(string value)
		{
			text = value;
			onEndEdit.Invoke(_text);
		}
	}

	public class Scrollbar : Selectable { }

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		public RectTransform content;
		public RectTransform viewport;

		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		/// <summary>
		/// The value is only stored here and content never moves, whereas Unity's setter scrolls
		/// the content to that position.
		/// </summary>
		public Vector2 normalizedPosition { get; set; }

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
		}

		/// <summary>
		/// StopMovement does nothing here because this stub keeps no scrolling velocity.
		/// </summary>
		public virtual void StopMovement() { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
	}

	public class LayoutElement : UIBehaviour
	{
		public virtual float minWidth { get; set; } = -1f;
		public virtual float minHeight { get; set; } = -1f;
		public virtual float preferredHeight { get; set; } = -1f;
		public virtual float flexibleHeight { get; set; } = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
