/*
 * Plays a short coin flip. Play switches to the blank sprite and uses DOTween to turn the
 * transform's Euler angles to endValue over 0.2 s; after that it shows the result text and calls
 * the done callback. While the tween runs, Update fades the text colour toward textColor, and
 * afterwards toward transparent. Once the text is almost invisible, the usual coin sprite comes
 * back. OnEnable resets the sprite and clears the text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using Random = UnityEngine.Random;

public class FlipAnimation : MonoBehaviour 
{
    [SerializeField] Sprite blankCoin;
    [SerializeField] Sprite usualCoin;
    public Text ResultText;

    readonly float animDuration = 0.2f;
    /// <summary>
    /// Both colours use the same RGB values; fadeColor has zero alpha, so lerping toward it fades
    /// the text out.
    /// </summary>
    readonly Color textColor = new Color(102f / 255f, 85f / 255f, 17f / 255f, 255f);
    readonly Color fadeColor = new Color(102f / 255f, 85f / 255f, 17f / 255f, 0f / 255f);

    bool _playingAnimation;
    Image coinImage;
    
    void Awake() {
        coinImage = GetComponent<Image>();
    }
    
    void OnEnable() {
        if (coinImage != null) {
            coinImage.sprite = usualCoin;
        }
        if (ResultText != null) {
            ResultText.text = string.Empty;
        }
    }
    
	public void Update() {
        if (ResultText != null) {
            if (_playingAnimation) {
                // A lerp factor of deltaTime times 3 eases the colour a little each frame rather
                // than reaching the target at a fixed time.
                ResultText.color = Color.Lerp(ResultText.color, textColor, Time.deltaTime * 3f);
            } else {
                ResultText.color = Color.Lerp(ResultText.color, fadeColor, Time.deltaTime * 3f);
            }
            // Below 0.05 alpha the text counts as hidden, so the coin goes back to its usual face.
            if (ResultText.color.a < 0.05f && coinImage != null && coinImage.sprite != usualCoin) {
                coinImage.sprite = usualCoin;
            }
        }
	}

    public void Play(Transform tr, Vector3 endValue, string text, System.Action<Vector3> onNewIterationStarted = null, System.Action onAnimDoneHandler = null) {
        if (coinImage != null) {
            coinImage.sprite = blankCoin;
        }
        if (ResultText != null) {
            ResultText.text = string.Empty;
        }
        StartCoroutine(Play_(tr, endValue, text, onNewIterationStarted, onAnimDoneHandler));
    }

    IEnumerator Play_(Transform tr, Vector3 endValue, string text, System.Action<Vector3> onNewIterationStarted, System.Action onAnimDoneHandler) {
        // The tween setter pins localPosition to this value on every step, and the value is
        // restored again at the end, so the flip rotates the coin without moving it.
        Vector3 startAnimPos = tr.localPosition;
        _playingAnimation = true;

        DOTween.To(() => tr.eulerAngles, (newRot) => {
            tr.localPosition = startAnimPos;
            tr.eulerAngles = newRot;
            if (onNewIterationStarted != null) {
                onNewIterationStarted(newRot);
            }
        }, endValue, animDuration);

        // Waits for the tween's duration instead of a completion callback, then reveals the text.
        yield return new WaitForSeconds(animDuration);

        _playingAnimation = false;
        if (ResultText != null) {
            ResultText.text = text;
        }
        tr.localPosition = startAnimPos;
        if (onAnimDoneHandler != null) {
            onAnimDoneHandler();
        }
    }
}
