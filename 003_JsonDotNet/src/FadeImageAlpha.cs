/*
 * Makes a CanvasRenderer flicker by easing its alpha toward 0 or 1. Each time the current duration
 * runs out, the target flips and a new random duration between 0.1 and 0.5 s is picked.
 */
using UnityEngine;

public class FadeImageAlpha : MonoBehaviour
{
    float _duration;
    [SerializeField] CanvasRenderer _cr;

    float _alpha;
    float _elapsed = 0;

    void Start()
    {
        _duration = Random.Range(0.1f, 0.5f);
        _alpha = Random.Range(0f, 1f);
        _cr.SetAlpha(_alpha);
    }

    void Update()
    {
        Animate();
    }

    void Animate()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed > _duration)
        {
            // The new target depends on the current alpha: any value below 1 heads to 1, and a
            // full value of 1 heads to 0.
            _alpha = _cr.GetAlpha() < 1 ? 1 : 0;
            _duration = Random.Range(0.1f, 0.5f);
            _elapsed = 0;
        }

        // Lerps from the current alpha rather than from a fixed start value, so the change eases
        // out as it nears the target.
        var retValue = Mathf.Lerp(_cr.GetAlpha(), _alpha, _elapsed / _duration);
        _cr.SetAlpha(retValue);
    }
    [ContextMenu("Init")]
    public void Init()
    {
        _cr = GetComponent<CanvasRenderer>();
    }
}
