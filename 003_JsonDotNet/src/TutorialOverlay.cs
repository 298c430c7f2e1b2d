/*
 * Draws a tutorial overlay that dims the screen, cuts highlight shapes over target UI rects, shows
 * a localized info popup and points an arrow at the first target. Update re-applies the current
 * step every frame, so the overlay follows targets that move. A changed step clears the cached
 * highlight object and rects, which are otherwise reused. Highlights reach the background material
 * as two vectors computed from the targets in viewport space, and four collider rects are anchored
 * around the first target. Static fields let one step's first highlight carry into the step that
 * follows it.
 */
using System;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class TutorialOverlay : Overlay
{
    [SerializeField]
    private InfoPopup _infoPopup;
    [SerializeField]
    private Text _skipLabel;

    [SerializeField]
    private RectTransform _rightCollider;
    [SerializeField]
    private RectTransform _leftCollider;
    [SerializeField]
    private RectTransform _bottomCollider;
    [SerializeField]
    private RectTransform _topCollider;

    /// <summary>
    /// Scale factor applied, together with the step's HighlightSizeX/Y, to the target's viewport
    /// size in CalculateHighlightFromRect.
    /// </summary>
    private const float HighlightIncrease = 1.75f;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Image _arrow;

    [SerializeField]
    private Texture2D _circleTexture;
    [SerializeField]
    private Texture2D _rectTexture;

    public float ZPos;

    [SerializeField]
    private Transform _anchorTop;
    [SerializeField]
    private Transform _anchorBottom;

    private TutorialStep _currentStep;

    private HighlightBase _cachedHighlight;
    private RectTransform[] _rectToHighlight;

    /// <summary>
    /// Highlight stored by a step with KeepHighlightRect. It is static, so it outlives this
    /// instance. SetHighlight applies it as _PosMod2 only on the step numbered one above
    /// _keepHighlightStep.
    /// </summary>
    private static Vector4 _targetHighlight2 = Vector4.zero;
    private static int _keepHighlightStep = 0;

    private static string bottomType = "Bottom";
    private static string topType = "Top";
    private static string leftType = "Left";
    private static string rightType = "Right";

    private RectTransform arrowRectComp;
    private RectTransform overlayRectComp;

    private void Awake()
    {
        arrowRectComp = _arrow.GetComponent<RectTransform>();
        overlayRectComp = this.GetComponent<RectTransform>();
    }

    void Start()
    {
        // Works on a copy of the material, so the later SetVector and SetTexture calls change only
        // this overlay's background.
        _background.material = new Material(_background.material);
    }

    void Update()
    {
        // Re-applied every frame so that the highlight, colliders and arrow track targets that
        // move or resize.
        if (_currentStep != null)
            SetToTutorialStep(_currentStep);

        // Escape deactivates the overlay and quits the application.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            gameObject.SetActive(false);
            Application.Quit();
        }
    }

    public void SetToTutorialStep(TutorialStep step)
    {
        // A different step discards the cached highlight and rects so they are rebuilt for it. The
        // same step keeps reusing them.
        if (_currentStep != step)
        {
            _cachedHighlight = null;
            _rectToHighlight = null;
        }

        if (_infoPopup == null)
            return;

        _currentStep = step;

        SetupInfoPopup(step);
        CheckStepType(step);
        ChangeHighlight(step);
    }

    public Rect GetRect(RectTransform transform)
    {


        // World size is rect size times lossy scale. The origin starts one full width left of the
        // world position and is then shifted back by the current step's pivot times the size. For
        // example, position (5,2), size (2,1) and pivot (0.5,0.5) give a rect at (2,1.5) of size
        // (2,1). This needs _currentStep to be set.
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        Rect r = new Rect((Vector2)transform.position - new Vector2(size.x, 0), size);

        r.position -= new Vector2(_currentStep.GetPivot().x * size.x, _currentStep.GetPivot().y * size.y);

        return r;
    }

    private void SetupInfoPopup(TutorialStep step)
    {
        string text = CharpSingleton<LocalizationKeeper>.Instance.Localize(step.LocId);

        _infoPopup.SetText(text);
        // The popup hides when localization returns null or empty text.
        _infoPopup.gameObject.SetActive(!string.IsNullOrEmpty(text));

        // Anchor values other than Bottom or Top leave the popup under its current parent.
        if (step.TextPanelAnchor == bottomType)
            _infoPopup.transform.SetParent(_anchorBottom, false);
        else if (step.TextPanelAnchor == topType)
            _infoPopup.transform.SetParent(_anchorTop, false);
    }

    private void CheckStepType(TutorialStep step)
    {
        // Non-skippable steps let clicks pass through the background. Simple-skip steps show the
        // skip label and reset to the default highlight, which makes the background catch raycasts
        // again.
        if (!step.SimpleSkip)
        {
            _skipLabel.gameObject.SetActive(false);
            _background.raycastTarget = false;
        }
        else
        {
            _skipLabel.gameObject.SetActive(true);
            DefaultHighlight();
        }
    }

    private void ChangeHighlight(TutorialStep step)
    {
        // A cached highlight is reused. Otherwise one is created from the step's type name, and
        // that may give null.
        HighlightBase highlight = _cachedHighlight ?? GetHighlight(step);

        if (highlight != null)
        {
            RectTransform[] rectToHighlight = _rectToHighlight ?? GetRectToHighlight(highlight, step);

            _rectToHighlight = rectToHighlight;
            _cachedHighlight = highlight;

            // Only the first rect drives the colliders and the arrow. If that rect is null nothing
            // updates this frame, while a null or empty array falls back to the default highlight.
            if (rectToHighlight != null && rectToHighlight.Length > 0)
            {
                if (rectToHighlight[0] != null)
                {
                    HighlightObjects(rectToHighlight);
                    SetColliders(rectToHighlight[0]);
                    PositionArrow(rectToHighlight[0]);
                }
            }
            else
                DefaultHighlight();
        }
        else
            DefaultHighlight();
    }

    private void PositionArrow(RectTransform rectToHighlight)
    {
        string arrowDirection = _currentStep.Arrow;
        Vector2 anchorOffset = new Vector2();
        Vector3 arrowRotation = new Vector3();

        // For None or no target the arrow is hidden and both values stay zero, so PlaceArrow does
        // nothing because it checks activeSelf. Unknown direction strings keep zero offset and
        // zero rotation.
        if (arrowDirection == "None" || rectToHighlight == null)
        {
            _arrow.gameObject.SetActive(false);
        }
        else if (arrowDirection == leftType)
        {
            // Each direction gives a unit offset away from the target and a z rotation for the
            // arrow. For example, Right is (1,0) with 180 degrees.
            anchorOffset = new Vector2(-1f, 0);
            arrowRotation = new Vector3(0, 0, 0);
        }
        else if (arrowDirection == rightType)
        {
            anchorOffset = new Vector2(1f, 0);
            arrowRotation = new Vector3(0, 0, 180);
        }
        else if (arrowDirection == topType)
        {
            anchorOffset = new Vector2(0, 1f);
            arrowRotation = new Vector3(0, 0, 270);
        }
        else if (arrowDirection == bottomType)
        {
            anchorOffset = new Vector2(0, -1f);
            arrowRotation = new Vector3(0, 0, 90);
        }

        PlaceArrow(rectToHighlight, anchorOffset, arrowRotation);
    }

    private void PlaceArrow(RectTransform rectToHighlight, Vector2 anchor, Vector3 rotation)
    {
        if (_arrow.gameObject.activeSelf)
        {
            var normalizedRect = ToNormalizedScreenSpace(rectToHighlight);
            float margin = 1f;
            // Computes the start point in viewport units: the rect position plus its width, then
            // one rect size along the anchor. For example, a rect at (0.2,0.3) of size (0.1,0.1)
            // with anchor (0,1) gives (0.3,0.4).
            Vector2 metalicPartBottomPos = normalizedRect.position + new Vector2(normalizedRect.size.x, 0) + Vector2.Scale(normalizedRect.size * margin, anchor);

            Rect destRect = GetRect(arrowRectComp);

            // Converts the viewport point to pixels, then adds the arrow's own size, divided by
            // its parent's x scale, along the same direction.
            Vector2 firstPartOfPos = Vector2.Scale(metalicPartBottomPos, new Vector2(Screen.width, Screen.height));
            Vector2 secondPartOfPos = Vector2.Scale(destRect.size / _arrow.transform.parent.localScale.x * margin, anchor);

            _arrow.transform.position = firstPartOfPos + secondPartOfPos;

            _arrow.gameObject.transform.localEulerAngles = rotation;

        }
    }

    private void DefaultHighlight()
    {
        _background.raycastTarget = true;

        // The default state makes the background catch raycasts, gives both highlight slots the
        // same fixed vector and hides the arrow through PositionArrow(null).
        SetHighlight(new Vector4(10, 10, 1, 1), new Vector4(10, 10, 1, 1));

        PositionArrow(null);
    }

    private void HighlightObjects(RectTransform[] rectToHighlight)
    {
        var firtsRectHighlightValues = CalculateHighlightFromRect(rectToHighlight[0]);

        // A KeepHighlightRect step stores its first highlight and its number. Any later step
        // except the one right after clears that memory. For example, step 4 stores it, step 5
        // shows it as the second highlight, and step 6 clears it.
        if (_currentStep.KeepHighlightRect)
        {
            _targetHighlight2 = firtsRectHighlightValues;
            _keepHighlightStep = (int)_currentStep.StepNumber;
        }
        else if (_currentStep.StepNumber-1 != _keepHighlightStep)
        {
            _targetHighlight2 = Vector4.zero;
            _keepHighlightStep = 0;
        }

        // Without a second rect, the second slot gets a fixed (100,100,100,100) vector.
        Vector4 secondRectHighlightValue = new Vector4(100f, 100f, 100f, 100f);
        if (rectToHighlight.Length > 1)
        {
            secondRectHighlightValue = CalculateHighlightFromRect(rectToHighlight[1]);
        }

        SetHighlight(firtsRectHighlightValues, secondRectHighlightValue);
    }

    private Vector4 CalculateHighlightFromRect(RectTransform rectToHighlight)
    {
        Vector4 FirstBgHighlight = new Vector4(0f, 0f, 1f, 1f);
        var normalizedRect = ToNormalizedScreenSpace(rectToHighlight);
        // z and w are inverse sizes. For a viewport width of 0.2 and HighlightSizeX of 1, z =
        // 1/(0.2*1.75) ≈ 2.86. x and y are offsets from the viewport centre, with x measured from
        // the rect's right edge as 0.5 - x - width.
        FirstBgHighlight.z = 1f/(normalizedRect.width*HighlightIncrease*_currentStep.HighlightSizeX);
        FirstBgHighlight.w = 1f/(normalizedRect.height*HighlightIncrease*_currentStep.HighlightSizeY);
        FirstBgHighlight.x = (0.5f - normalizedRect.x - normalizedRect.width);
        FirstBgHighlight.y = -(normalizedRect.y - 0.5f);
        return FirstBgHighlight;
    }

    private void SetHighlight(Vector4 highlight, Vector4 highlight2)
    {
        Texture2D highlightShape = _currentStep.HightlightShape == "Circle" ? _circleTexture : _rectTexture;
        _background.material.SetTexture("_HightlightTex", highlightShape);
        _background.material.SetVector("_PosMod", highlight);
        // The stored highlight replaces highlight2 only on the step right after the one that
        // stored it.
        if (_targetHighlight2 != Vector4.zero && _currentStep.StepNumber-1 == _keepHighlightStep) {
            _background.material.SetVector("_PosMod2", _targetHighlight2);
        } else {
            _background.material.SetVector("_PosMod2", highlight2);
        }
    }

    private Rect ToNormalizedScreenSpace(RectTransform rectToHighlight)
    {
        var worldRect = GetRect(rectToHighlight);
        // Both corners go through the UI camera's WorldToViewportPoint, so the returned rect is in
        // 0..1 viewport units. The z part is dropped when the result becomes the rect's 2D
        // position.
        var startView = UnitySingleton<UIRoot>.Instance.MainCamera.WorldToViewportPoint(worldRect.position);
        var endView = UnitySingleton<UIRoot>.Instance.MainCamera.WorldToViewportPoint(worldRect.position + worldRect.size);

        var delta = endView - startView;

        worldRect.position = startView;
        worldRect.size = delta;
        return worldRect;
    }

    private void SetColliders(RectTransform rectToHighlight)
    {
        var normalizedRect = ToNormalizedScreenSpace(rectToHighlight);
        // The right collider starts 1.5 widths right of rect.x and the left one ends half a width
        // right of it. Top starts and bottom ends half a height above and below rect.y. Zeroing
        // the offset on the same side puts each edge exactly on its anchor.
        _rightCollider.anchorMin = new Vector2(normalizedRect.x + normalizedRect.width + normalizedRect.width * 0.5f, _rightCollider.anchorMin.y);
        _rightCollider.offsetMin = new Vector2(0, _rightCollider.offsetMin.y);

        _leftCollider.anchorMax = new Vector2(normalizedRect.x + normalizedRect.width * 0.5f, _leftCollider.anchorMax.y);
        _leftCollider.offsetMax = new Vector2(0, _leftCollider.offsetMax.y);

        _topCollider.anchorMin = new Vector2(_topCollider.anchorMin.x, normalizedRect.y + normalizedRect.height * 0.5f);
        _topCollider.offsetMin = new Vector2(_topCollider.offsetMin.x, 0);

        _bottomCollider.anchorMax = new Vector2(_bottomCollider.anchorMax.x, normalizedRect.y - normalizedRect.height * 0.5f);
        _bottomCollider.offsetMax = new Vector2(_bottomCollider.offsetMax.x, 0);
    }

    private static RectTransform[] GetRectToHighlight(HighlightBase highlight, TutorialStep step)
    {
        // Returns whatever Get yields, null included.
        var rectToHighlight = highlight.Get();

        if (rectToHighlight != null)
            return rectToHighlight;

        return null;
    }

    private static HighlightBase GetHighlight(TutorialStep step)
    {
        if (string.IsNullOrEmpty(step.HighlightType))
            return null;

        // HighlightType is a class name resolved by Type.GetType and built with HIghlightData as
        // the constructor argument. An empty or unknown name, or a result that is not a
        // HighlightBase, gives null.
        Type highlightType = Type.GetType(step.HighlightType);

        if (highlightType == null)
            return null;

        var highlight = Activator.CreateInstance(highlightType, step.HIghlightData);

        HighlightBase highLightObject = highlight as HighlightBase;
        if (highLightObject == null)
            return null;

        return highLightObject;
    }

    void OnDrawGizmos()
    {
        // Editor gizmo pass that logs every call. It draws each collider as a translucent cube at
        // depth ZPos: red right, green left, blue top, yellow bottom.
        Debug.Log("ON DRAW GIZMOS");
        float screenWidth = 2;
        float screenHeight = screenWidth * Camera.main.aspect;

        Vector3 screenPos1 = Camera.main.ScreenToWorldPoint(_rightCollider.transform.position);
        Vector3 screenPos2 = Camera.main.ScreenToWorldPoint(_leftCollider.transform.position);
        Vector3 screenPos3 = Camera.main.ScreenToWorldPoint(_topCollider.transform.position);
        Vector3 screenPos4 = Camera.main.ScreenToWorldPoint(_bottomCollider.transform.position);

        screenPos1.z = ZPos;
        screenPos2.z = ZPos;
        screenPos3.z = ZPos;
        screenPos4.z = ZPos;

        // Scales each collider rect to gizmo units: height by 2/Screen.height and width by
        // (2*aspect)/Screen.width, both times the overlay's local scale.
        float height1 = (_rightCollider.rect.height * screenWidth) / Screen.height * overlayRectComp.localScale.y;
        float width1 = (_rightCollider.rect.width * screenHeight) / Screen.width  * overlayRectComp.localScale.x;
        float height2 = (_leftCollider.rect.height * screenWidth) / Screen.height * overlayRectComp.localScale.y;
        float width2 = (_leftCollider.rect.width * screenHeight) / Screen.width * overlayRectComp.localScale.x;
        float height3 = (_topCollider.rect.height * screenWidth) / Screen.height * overlayRectComp.localScale.y;
        float width3 = (_topCollider.rect.width * screenHeight) / Screen.width * overlayRectComp.localScale.x;
        float height4 = (_bottomCollider.rect.height * screenWidth) / Screen.height * overlayRectComp.localScale.y;
        float width4 = (_bottomCollider.rect.width * screenHeight) / Screen.width * overlayRectComp.localScale.x;

        Color c = Color.red;
        c.a = 0.8f;
        Gizmos.color = c;
        Gizmos.DrawCube(screenPos1, new Vector3(width1, height1, 1));
        c = Color.green;
        c.a = 0.8f;
        Gizmos.color = c;
        Gizmos.DrawCube(screenPos2, new Vector3(width2, height2, 1));
        c = Color.blue;
        c.a = 0.8f;
        Gizmos.color = c;
        Gizmos.DrawCube(screenPos3, new Vector3(width3, height3, 1));
        c = Color.yellow;
        c.a = 0.8f;
        Gizmos.color = c;
        Gizmos.DrawCube(screenPos4, new Vector3(width4, height4, 1));
    }
}
