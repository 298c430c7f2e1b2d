/*
 * Keeps at most one full-screen overlay. ShowOverlay loads a prefab named after the requested
 * type, destroys the previous overlay and parents the new instance under this object. HideOverlay
 * deactivates the current overlay a few frames later instead of destroying it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;

public class OverlayControl : UnitySingleton<OverlayControl>
{
    public T ShowOverlay<T>() where T : Overlay
    {
        // For ShowOverlay<IntroOverlay>() the path is "GUI/Overlays/IntroOverlay". A missing
        // prefab logs an error and leaves the current overlay in place.
        GameObject overlayPrefab = ResLoader.Load<GameObject>(GetOverlayResourceName<T>());
        if (overlayPrefab == null)
        {
            Debug.LogError("Can't find overlay of " + GetOverlayResourceName<T>());
            return null;
        }
        if (_currentOverlay)
        {
            GameObject.Destroy(_currentOverlay.gameObject);
        }
        GameObject overlay = GameObject.Instantiate(overlayPrefab) as GameObject;
        overlay.transform.SetParent(this.transform, false);
        _currentOverlay = overlay.GetComponent<Overlay>();
        return _currentOverlay as T;
    }

    private static readonly string ModificatorWindowsPath = "GUI/Overlays";
    private Overlay _currentOverlay;

    private string GetOverlayResourceName<T>()
    {
        return $"{ModificatorWindowsPath}/{typeof(T).Name}";
    }

    public void HideOverlay()
    {
        if (_currentOverlay != null)
        {
            StartCoroutine ("HideOverlayLogic");
        }
    }

    /// <summary>
    /// Waits four frames, then deactivates the overlay. The object stays alive until the next
    /// ShowOverlay destroys it.
    /// </summary>
    private IEnumerator HideOverlayLogic()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        _currentOverlay.gameObject.SetActive(false);
    }
}
