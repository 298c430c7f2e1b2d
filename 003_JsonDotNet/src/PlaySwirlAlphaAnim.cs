/*
 * Fades a swirl Image's alpha in or out one step per frame; ShowSwirl picks the target and starts
 * the fade unless the flag set by StartAnimating blocks it, and enabling or disabling resets alpha
 * to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlaySwirlAlphaAnim : MonoBehaviour
{
    private const float animSpeed = 0.05f;
    private Image swirlImage;
    private bool isAnimating;

    private void Awake()
    {
        swirlImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        ChangeAlpha(0);
    }

    private void OnDisable()
    {
        ChangeAlpha(0);
    }

    private void BuyAnimationEnds()
    {
        isAnimating = false;
    }

    public void StartAnimating()
    {
        isAnimating = true;
    }

    public void ShowSwirl(bool forward, bool isShown)
    {
        if (isAnimating)
        {
            return;
        }

        // Only a request that is both forward and shown fades in; every other combination fades
        // out.
        float neededAlpha = isShown && forward ? 1f : 0f;
        if (swirlImage.color.a != neededAlpha)
        {
            StopAllCoroutines();
            // StartCoroutine needs an active, enabled object, so inactive swirls skip the fade.
            if (isActiveAndEnabled)
            {
                StartCoroutine(ChangeAlphaAnim(neededAlpha));
            }
        }
    }

    private void ChangeAlpha(float value)
    {
        var col = swirlImage.color;
        col.a = value;
        swirlImage.color = col;
    }

    private IEnumerator ChangeAlphaAnim(float neededValue)
    {
        while (Mathf.Abs(swirlImage.color.a - neededValue) > animSpeed)
        {
            if (neededValue > swirlImage.color.a)
            {
                ChangeAlpha(swirlImage.color.a + animSpeed);
            }
            else
            {
                // Fading out steps 0.15 per frame against 0.05 fading in; the loop ends within
                // 0.05 of the target and then snaps to it.
                ChangeAlpha(swirlImage.color.a - (animSpeed * 3));
            }
            yield return null;
        }
        ChangeAlpha(neededValue);
    }
}
