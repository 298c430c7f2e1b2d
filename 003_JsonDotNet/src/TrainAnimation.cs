/*
 * Moves an Image left at a fixed speed while it is visible and wraps it back to the start. The
 * start and stop x values are read once in Awake from the local positions of two marker
 * transforms.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainAnimation : MonoBehaviour
{

    Image image;

    RectTransform rectTransform;

    [SerializeField]
    RectTransform startPoint;
    [SerializeField]
    RectTransform endPoint;
    float startXPos;
    float stopXPos;
    float trainSpeed = 5;
    
    
    void Awake()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();

        startXPos = startPoint.localPosition.x;
        stopXPos = endPoint.localPosition.x;
    }
    void Update()
    {
        if (image.enabled)
        {
            Vector2 nextPos = rectTransform.anchoredPosition;
            // At speed 5 the image moves 5 units per second whatever the frame rate; once x passes
            // the stop value it jumps back to the start x and keeps its y.
            nextPos.x -= Time.deltaTime * trainSpeed;
            rectTransform.anchoredPosition = nextPos;
            if (rectTransform.anchoredPosition.x < stopXPos)
            {
                Vector2 pos = rectTransform.anchoredPosition;
                pos.x = startXPos;
                rectTransform.anchoredPosition = pos;
            }
        }
    }
}
