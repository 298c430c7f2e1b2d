/*
 * A singleton that holds references to the main UI lists, panels, cameras and arrow buttons.
 * ConvertToScreen maps a world position through the canvas's world camera into viewport
 * coordinates, where 0 to 1 spans the camera's view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoot : UnitySingleton<UIRoot>
{
    public CraftedResourcesListCreator CraftedResourceListCreator;
    public RawResourcesListCreator RawResourceListCreator;
    public ResourcesPanelBehaviour ResourcesPanel;
    public NavigationPanel NavigationPanel;

    public Camera ParticleCamera;
    public Camera MainCamera;

    public Button RightArrow;
    public Button LeftArrow;

    public Canvas GetCanvas() {
        return GetComponent<Canvas>();
    }

    public Vector3 ConvertToScreen(Vector3 uiPosition) {
        return GetCanvas().worldCamera.WorldToViewportPoint(uiPosition);
    }
}
