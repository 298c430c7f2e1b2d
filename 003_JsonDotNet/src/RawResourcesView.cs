/*
 * Moves a scroll view's top edge down by 20 units while a production boost is active and restores
 * it when the boost ends. It listens to ProductionBoostSetter only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawResourcesView : MonoBehaviour 
{
    [SerializeField]
    RectTransform scrollView;

    [SerializeField]
    ProductionBoostSetter boostSetter;

    readonly int topIndent = 20;

    void Awake () 
    {
	}

    void OnEnable()
    {
        boostSetter.ActivateBoostEvent += OnBoostActivate;
    }

    void OnDisable()
    {
        boostSetter.ActivateBoostEvent -= OnBoostActivate;
    }

    void OnBoostActivate(bool isActive)
    {
        if (isActive)
        {
            // A negative offsetMax.y pulls the top edge downward.
            scrollView.offsetMax = new Vector2(scrollView.offsetMax.x, -topIndent);
        }
        else
        {
            scrollView.offsetMax = new Vector2(scrollView.offsetMax.x, 0);
        }
    }
}
