/*
 * Holds a pack of up to four item icons in a grid, plus one lazily created hint panel that opens
 * and closes with DOTween animations. GetHint instantiates the panel once under the hint
 * container, and Play runs the open or close sequence as a coroutine or synchronously. Update
 * keeps the hint layout's minHeight equal to the scaled mask content height while the hint is
 * active, and shrinks it toward zero otherwise. A change in the hint's BoostActive replays the
 * open sequence with the last handler.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ModificatorsPackCtrl : MonoBehaviour {
	/// <summary>
	/// Only active children of MaskContent that carry this tag count toward the height the open
	/// animation slides to.
	/// </summary>
	public const string HINT_ITEM_TAG = "HintItem";
	public const int MAX_CHILD_COUNT = 4;
	public enum Direction { Top, Bottom, Right };

	public float openAnimDuration = 2;
	public float closeAnimDuration = 0.2F;
	public float changePackCloseAnimSpeed = 30;
	public float hintBottomPadding = 13;

	public bool ChangeLeftPadding = true;

	[SerializeField]
	protected UnityEngine.UI.GridLayoutGroup _layout;
	[SerializeField]
	protected Transform _hintContainer;
	[SerializeField]
	protected UnityEngine.UI.LayoutElement _hintLayout;
	[SerializeField]
	protected UnityEngine.UI.VerticalLayoutGroup _vertLayout;

	public bool useAllDirectionsExpanding = false;

	/// <summary>
	/// Last BoostActive value seen by Update, so each change triggers one replay.
	/// </summary>
	private bool _boostUpdated;

	private System.Action _onDoneHandler;

	private RectTransform _maskContentCached {
		get {
			if (_maskContent == null && _hintRectTr != null) {
				_maskContent = _hintRectTr.FindChild("MaskContent") as RectTransform;
			}
			return _maskContent;
		}
	}
	private RectTransform _maskContent;
	private Coroutine _playCor;
	private HintPanelController _hint;

	private GameObject _hintObj;
	private RectTransform _hintRectTr;
	private CanvasGroup _hintCanvasGroup;


	public virtual int childCount {
		get {
			return _layout.transform.childCount;
		}
	}

	public virtual bool isFull {
		get {
			return _layout.transform.childCount == MAX_CHILD_COUNT;
		}
	}

	public bool isEmpty {
		get {
			return _layout.transform.childCount == 0;
		}
	}

	public bool isClosed {
		get {
			return _hintLayout.minHeight <= 0;
		}
	}

	public UnityEngine.UI.GridLayoutGroup Layout {
		get {
			return _layout;
		}
	}

	private void Start() {
		SetLeftPadding();
	}

	private void SetLeftPadding() {
		if (ChangeLeftPadding) {
			RectTransform root = base.transform.root as RectTransform;
			// Scales the serialized left padding by root width over 337.5408 and truncates the
			// result to int. For example, a width of 675.08 turns a padding of 10 into 20.
			float newLeft = ((root.rect.width / 337.5408f) * _vertLayout.padding.left);
			_vertLayout.padding.left = (int)newLeft;
		}
	}

	private void Update() {
		UpdatePackSize();
	}

	private void UpdatePanelToBoost() {
		Play(true, true, true, _onDoneHandler);
		}

		private void UpdatePackSize() {
		if (_hint && _hintObj.activeSelf) {
			// The layout height follows the visible hint (mask content height times its y scale),
			// so the scale tween also drives the pack's size.
			_hintLayout.minHeight = _maskContentCached.rect.height * _maskContentCached.localScale.y;
			if (_hint.BoostActive && !_boostUpdated) {
				_boostUpdated = true;
				UpdatePanelToBoost();
			} else if (!_hint.BoostActive && _boostUpdated) {
				_boostUpdated = false;
				UpdatePanelToBoost();
			}
		} else {
			// Example: speed 30 at 60 fps removes 0.5 per frame, so a height of 15 closes in half
			// a second.
			_hintLayout.minHeight = Mathf.Clamp(_hintLayout.minHeight - Time.deltaTime * changePackCloseAnimSpeed, 0, float.MaxValue);
		}
	}

	public virtual void Add(Transform tr) {
		tr.SetParent(_layout.transform, false);
		if (useAllDirectionsExpanding) {
			// With all-direction expansion, the hint container moves to the front of its siblings
			// when this pack is not the first child, and to the end otherwise.
			int siblingIndex = transform.GetSiblingIndex();
			if(siblingIndex > 0) {
				_hintContainer.SetAsFirstSibling();
			} else {				
				_hintContainer.SetAsLastSibling();
			}
		}
	}

	public void Remove(Transform tr) {
		tr.SetParent(null, false);
	}

	public void Play(bool forward, bool change, bool animate = true, System.Action onDoneHandler = null) {
		_onDoneHandler = onDoneHandler;
		if (animate) {
			if (_playCor != null) {
				// Only the coroutine is stopped; tweens it already started keep running.
				StopCoroutine(_playCor);
			}
			if (onDoneHandler == null) {
				Debug.Log("EMPTY HANDLER!!!");
			}
			_playCor = StartCoroutine(Play_(forward, change, animate, _onDoneHandler));
		} else {
			if (onDoneHandler == null) {
				Debug.Log("EMPTY HANDLER!!!");
			}
			// With animate false, Play_ reaches no yield, so the loop runs it to the end at once,
			// applying the final scale, SetActive and the handler.
			IEnumerator iter = Play_(forward, change, animate, _onDoneHandler);
			while (iter.MoveNext()) ;
			TweenCanvasAlpha(_hintRectTr.gameObject.GetComponent<CanvasGroup>(), 0, closeAnimDuration);
			TweenYOffsetMin(_maskContent, 0, closeAnimDuration);
			TweenYLocalScale(_hintRectTr, 0, closeAnimDuration);

			_hintLayout.minHeight = 0;
		}
	}

	private IEnumerator Play_(bool forward, bool change, bool animate = true, System.Action onDoneHandler = null) {
		if (!_hintRectTr) {
			Debug.Log("There is a problem");
			yield break;
		}
		if (forward && !change) {
			Vector3 scale = _hintRectTr.localScale;
			scale.y = 0;
			_hintRectTr.localScale = scale;
		}
		Rect rectFrom = _hintRectTr.rect;
		if (animate) {
			// Waiting a frame lets layout update, so rectTo is the size after the content changed.
			yield return new WaitForEndOfFrame();
		}
		Rect rectTo = _hintRectTr.rect;
		if (change) {
			Vector3 scale = _hintRectTr.localScale;
			// Keeps the on-screen height at its old size: 100 to 200 gives 0.5, which the scale
			// tween then brings back to 1. Zero over zero gives NaN, which falls back to 1.
			scale.y = rectFrom.height / rectTo.height;
			if (float.IsNaN(scale.y)) {
				scale.y = 1;
			}
			_hintRectTr.localScale = scale;
		}
		if (animate) {

			if (forward) {
				if (!_hint.gameObject.activeSelf) {
					_hintCanvasGroup.alpha = 0;
					// The content starts offset by the hint height less the bottom padding, then
					// tweens to minus the height of the tagged items.
					_maskContentCached.offsetMin = new Vector2(_maskContentCached.offsetMin.x, _hintRectTr.rect.height - hintBottomPadding);
				}
				// Example: openAnimDuration 2 gives a 0.5 s scale tween and 1 s offset and alpha
				// tweens, all running together, then a 1 s wait.
				float duration = openAnimDuration;
                float offsetStep = duration * 0.5f;
                float alphaStep = duration - offsetStep;

				TweenYLocalScale(_hintRectTr, 1, openAnimDuration/4f);
				TweenYOffsetMin(_maskContentCached, -GetHintHeight(_maskContentCached), offsetStep);
				TweenCanvasAlpha(_hintCanvasGroup, 1, (alphaStep));

                yield return new WaitForSeconds(openAnimDuration- alphaStep);
			} else {

				float duration = closeAnimDuration;
				float scaleStepDuration = duration / 4f;
				duration -= scaleStepDuration;

                float offsetStep = duration * 0.5f;
				float alphaStep = duration - offsetStep;
				// Each wait is four fifths of its step, so the steps overlap. With
				// closeAnimDuration 0.2, the alpha, offset and scale steps take 0.075, 0.075 and
				// 0.05 s, and the waits take 0.06, 0.06 and 0.04 s.
				float pc = 5f;

				TweenCanvasAlpha(_hintCanvasGroup, 0, alphaStep);

                yield return new WaitForSeconds(alphaStep - alphaStep/ pc);

				TweenYOffsetMin(_maskContent, hintBottomPadding, offsetStep);

                yield return new WaitForSeconds(offsetStep - offsetStep/ pc);

				TweenYLocalScale(_hintRectTr, 0, scaleStepDuration);

                yield return new WaitForSeconds(scaleStepDuration- scaleStepDuration/ pc);
			}
		} else {
			_hintRectTr.localScale = forward ? Vector3.one : new Vector3(1, 0, 1);
		}

		// Deactivation and the handler run when the waits end, which can be before the last tween
		// finishes.
		_hintObj.SetActive(forward);
		if (onDoneHandler != null) {
			onDoneHandler();
		}

	}

	private float GetHintHeight(RectTransform maskContent) {
		float sum = 0;
		var list = new System.Collections.Generic.List<RectTransform>();
		for (int i = 0; i < maskContent.childCount; i++) {
			GameObject child = maskContent.GetChild(i).gameObject;
			if (child.activeSelf && child.CompareTag(HINT_ITEM_TAG)) {
				list.Add(child.GetComponent<RectTransform>());
			}
		}
		for (int i = 0; i < list.Count; i++) {
			sum += list[i].GetComponent<RectTransform>().rect.height;
		}
		return sum;
	}

	private void TweenCanvasAlpha(CanvasGroup cg, float toValue, float animDuration) {
		DOTween.To(() => { return cg.alpha; }, (alpha) => { cg.alpha = alpha; }, toValue, animDuration);
	}

	private void TweenYOffsetMin(RectTransform rt, float toValue, float animDuration) {
		DOTween.To(() => { return rt.offsetMin; }, (offset) => { rt.offsetMin = offset; }, new Vector2(rt.offsetMin.x, toValue), animDuration);
	}

	private void TweenYLocalScale(RectTransform rt, float toValue, float animDuration) {
		DOTween.To(() => { return rt.localScale; }, (scale) => { rt.localScale = scale; }, new Vector3(1, toValue, 1), animDuration);
	}

	public HintPanelController GetHint(GameObject hintPanelPrefab) {
		if (_hint == null) {
			// The prefab is deactivated first so the clone starts inactive, which also leaves the
			// prefab inactive. Later calls return the cached panel and ignore the argument.
			hintPanelPrefab.SetActive(false);
			_hint = Instantiate(hintPanelPrefab).GetComponent<HintPanelController>();
			_hintObj = _hint.gameObject;
			ResetHintScale();
			_hintRectTr = _hint.transform as RectTransform;
			
			_hintCanvasGroup = _hint.GetComponent<CanvasGroup>();
			_hintRectTr.SetParent(_hintContainer, false);
		}
		return _hint;
	}

	private void ResetHintScale() {
		Vector3 scale = _hint.transform.localScale;
		scale.y = 0;
		_hint.transform.localScale = scale;
	}

	public void ResetHintObject() {
		// Only the reference is cleared: the instance is not destroyed, and the next GetHint
		// creates a new one.
		_hint = null;
	}
}
