/*
 * Starts an object's Animator after a random delay so that many copies of the same animation run
 * out of step. On enable the Animator is switched off and a delay is drawn. Coroutines then loop:
 * play for one clip length, then either restart at once or freeze the Animator for a new random
 * pause.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimationRandomiser : MonoBehaviour
{
    /// <summary>
    /// Upper bound, in seconds, for every random start delay or pause between cycles.
    /// </summary>
    private const float maxDuration = 1.5f; //sec
    [SerializeField]
    private bool needToDelayBetweenCycles = false;

    Animator animator;
    RuntimeAnimatorController controller;
    protected Image image;
    protected RectTransform rectTransform;
    float animDuration;
    
    void Awake()
    {
        image = GetComponent<Image>();
        animator = GetComponent<Animator>();
        
        rectTransform = GetComponent<RectTransform>();
    }

    protected virtual void OnEnable()
    {
        animator.enabled = false;
        TryToStartAnim();
    }

    /// <summary>
    /// With no Image, or with a hidden one, nothing starts and the Animator stays disabled.
    /// Example: a 0.8 s first clip gives a delay in 0–0.8 s, and a 3 s clip gives 0–1.5 s.
    /// </summary>
    public virtual void TryToStartAnim()
    {
        if (image == null) return;
            
        if (image.enabled)
        {
            float waitBeforeStart = 0;
            controller = animator.runtimeAnimatorController;
            animDuration = controller.animationClips[0].length;
            if (animDuration < maxDuration)
            {
                waitBeforeStart = UnityEngine.Random.Range(0, animDuration);
            }
            else
            {
                waitBeforeStart = UnityEngine.Random.Range(0, maxDuration);
            }

            StartCoroutine(WaitForStartAnim(waitBeforeStart));
        }
    }
    IEnumerator WaitForStartAnim(float delay)
    {
        yield return new WaitForSeconds(delay);

        StartNewAnimationCycle();
    }

    void StartNewAnimationCycle()
    {
        animator.enabled = true;
        if (controller != null)
            animDuration = controller.animationClips[0].length;
        else
            controller = animator.runtimeAnimatorController;
        animator.speed = 1;

        StartCoroutine(WaitAnimEnds(animDuration));
    }
    IEnumerator WaitAnimEnds(float delay)
    {
        yield return new WaitForSeconds(delay);
        EndAnimCycle();
    }

    void EndAnimCycle()
    {
        if (needToDelayBetweenCycles)
        {
            // Speed 0 holds the current frame until WaitForStartAnim calls StartNewAnimationCycle,
            // which sets speed back to 1.
            animator.speed = 0;
            float waitBeforeStart = UnityEngine.Random.Range(0, maxDuration);

            StartCoroutine(WaitForStartAnim(waitBeforeStart));
        }
        else
        {
            StartNewAnimationCycle();
        }

    }
}
