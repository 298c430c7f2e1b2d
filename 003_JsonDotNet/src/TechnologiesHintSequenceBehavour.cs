/*
 * Stores the layout group's initial bottom padding on Start; Play runs Play_ as a coroutine on
 * this object, which waits for the end of the current frame.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System;

public class TechnologiesHintSequenceBehavour : MonoBehaviour {
    
    private float _startLayoutHeight;
    
    public float animDuration = 0.5f;
    
    [SerializeField]
    private VerticalLayoutGroup _layout;
    
    void Start() {
        _startLayoutHeight = _layout.padding.bottom;
    }
    
    public void Open() {
    }
    
    public void Close() {
    }

    /// <summary>
    /// Needs this object active, since StartCoroutine fails on an inactive one.
    /// </summary>
    public void Play(bool forward, RectTransform hintRect, Action onDoneHandler = null) {
        StartCoroutine(Play_(forward, hintRect, onDoneHandler));
    }

    IEnumerator Play_(bool forward, RectTransform hintRect, Action onDoneHandler = null) {
        yield return new WaitForEndOfFrame();
    }
}
