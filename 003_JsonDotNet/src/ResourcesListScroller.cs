/*
 * Scrolls the list to the crafted item selected elsewhere when the "CraftedItemSelected" event
 * arrives. It is subscribed only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesListScroller : MonoBehaviour, IEventSubscriber
{
    [SerializeField]
    ScrollRect listScrollRect;

    void OnEnable()
    {
        EventController.Instance.Subscribe("CraftedItemSelected", this);
    }

    void OnDisable()
    {
        EventController.Instance.Unsubscribe("CraftedItemSelected", this);
    }

    public void OnEvent(string eventName)
    {
        if (eventName.Equals("CraftedItemSelected"))
        {
            float elementsAmmount = listScrollRect.content.childCount;

            float listSize = CraftedResourceSetter.ItemHeigth * elementsAmmount;

            float currentPositionY = Mathf.Abs(CraftedResourceSetter.SelectedCraftItemPosY);

            // The element count cancels out, leaving a normalized position of 1 - |y| / (height *
            // count). With height 100, 10 children and y -300, that is 1 - 0.3 = 0.7.
            float contentPosY = (currentPositionY * elementsAmmount) / listSize;

            float toElementItemsPixels = contentPosY / elementsAmmount;

            listScrollRect.verticalNormalizedPosition = 1 - toElementItemsPixels; 
        }
    }
}
