/*
 * Scroll rect that, when enabled, eases its content back inside fixed limits on every frame when
 * it is neither being dragged nor playing a hint sequence.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectRestrictor : ScrollRect
{
    public bool useCustomMovementTypeLogic;

    private bool _isDragging;

    [SerializeField]
	private HintSequenceBehavour _hintSequenceBehavour;

	private float _power = 10f;

	public override void OnBeginDrag(PointerEventData eventData)
	{
		_isDragging = true;
		base.OnBeginDrag(eventData);
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		_isDragging = false;
		base.OnEndDrag(eventData);
	}

	private void Update()
	{
	    if (!useCustomMovementTypeLogic)
	    {
	        return;
	    }

		if (_isDragging || (_hintSequenceBehavour && _hintSequenceBehavour.isPlaying))
		{
			return;
		}

		if (content.anchoredPosition.y < viewport.anchoredPosition.y)
		{
			// StopMovement cancels inertia so the easing is not fought.
			StopMovement();
			// Each frame closes a fraction deltaTime × 10 of the gap, about one sixth at 60 frames
			// per second.
			content.anchoredPosition = Vector3.Lerp(content.anchoredPosition, viewport.anchoredPosition, Time.deltaTime * _power);
		}
		else
		{
			var height = 84.5f;
			// The farthest allowed offset is content height minus 84.5; a height of 500 allows
			// 415.5.
			var upSidePosition = content.anchoredPosition.y - content.rect.height + height;
			if (upSidePosition > viewport.anchoredPosition.y)
			{
				StopMovement();
				content.anchoredPosition =
					Vector3.Lerp(content.anchoredPosition,
					viewport.anchoredPosition + new Vector2(0, content.rect.height - height),
					Time.deltaTime * _power);
			}
		}
	}
}
