/*
 * Each frame writes progress into the image's rendering material as scale 1 - progress and offset
 * base + progress/2, e.g. 0.5 gives scale 0.5 and offset base + 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayAlphaMaskAnim : MonoBehaviour
{
    public Image image;
    public Vector2 baseOffset = Vector2.zero;

    public float progress;

    Material _m;

    private void OnEnable()
    {
        // The image is switched off whenever the component becomes enabled.
        image.enabled = false;
    }

    private void Update()
    {
        UpdateMaterialValues();
    }

    private void UpdateMaterialValues()
    {
        if (!_m)
            _m = image.materialForRendering;

        _m.SetFloat("_ScaleX", 1f - progress);
        _m.SetFloat("_ScaleY", 1f - progress);
        _m.SetFloat("_OffsetX", baseOffset.x + progress/2);
        _m.SetFloat("_OffsetY", baseOffset.y + progress/2);

        image.SetMaterialDirty();
        image.SetAllDirty();
    }

    private System.Collections.IEnumerator MaterialCoroutine()
    {
        yield return new WaitForEndOfFrame();
        image.enabled = true;
    }
}
