/*
 * Relays drags and scroll-value changes on the navigation content as one Dragging callback. It can
 * also shift the grid content left by one cell width.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NavigationPanelContent : MonoBehaviour, IDragHandler {
    public Action Dragging;

    public void OnDrag(PointerEventData eventData)
    {
        Dragging.Invoke ();
    }

    public void OnScrollValueChange(Vector2 vect) {
        Dragging.Invoke ();
    }

    /// <summary>
    /// Moves the local x of the ScrollRect content by cellSize.x, e.g. with 120-wide cells, content
    /// at x 0 ends at x -120.
    /// </summary>
    public void scrollOneCellLeft()
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        GridLayoutGroup gridLayoutGroup = scrollRect.content.GetComponent<GridLayoutGroup>();
        float cellSize = gridLayoutGroup.cellSize.x;
        Vector3 position = gridLayoutGroup.transform.localPosition;
        position.x -= cellSize;
        gridLayoutGroup.transform.localPosition = position;
    }
}
