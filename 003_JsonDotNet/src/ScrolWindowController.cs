/*
 * Keeps a vertically laid out container's height matched to its child count, recomputing it only
 * when that count changes.
 */
using UnityEngine;

public class ScrolWindowController : MonoBehaviour {

    public Transform scrollWindow;
    private int childPrevCount;
    public float childHeight;
    private float layoutGroupSpasing;
    private float startYPos;

    void Awake()
    {
        childPrevCount = scrollWindow.childCount;
        layoutGroupSpasing = scrollWindow.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().spacing;
        startYPos = scrollWindow.GetComponent<RectTransform>().position.y;
    }
    
    void Update()
    {
        int childCount = scrollWindow.childCount;
        if (childCount != childPrevCount)
        {
            // Height is n × childHeight + (n − 1) × spacing. For example, 3 children of height 100
            // with spacing 10 give 320. Layout padding is not included.
            scrollWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollWindow.GetComponent<RectTransform>().sizeDelta.x,
                childCount * childHeight + (childCount - 1) * layoutGroupSpasing);
            childPrevCount = childCount;
        }
    }
}
