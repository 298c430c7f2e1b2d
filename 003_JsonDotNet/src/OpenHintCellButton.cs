/*
 * Cell button that opens a hint sequence panel: a click clears the setter's first-time flag and
 * passes the setter on the same GameObject to the nearest HintSequenceBehavour above it, cached
 * after the first lookup. At Start it picks an expand direction and anchors its container to
 * match. It also closes the open panel on Escape when no popup is up, tweens the alpha-mask
 * selection progress, and toggles the boost and name indicators.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class OpenHintCellButton : MonoBehaviour
{
    [SerializeField] private RectTransform _container;
    [SerializeField] private PlayAlphaMaskAnim _alphaAnim;
    [SerializeField] private GameObject _adVideoBoostObj;
    [SerializeField] private GameObject _bigBoostObj;
    [SerializeField] private GameObject _nameObj;

    /// <summary>
    /// Static and shared by all cells; raised only when a cell's big-boost object actually changes
    /// state.
    /// </summary>
    public static Action<bool> SetBigBoostAnim { get; set; }

    private HintSequenceBehavour _sequensePanel;
    public float selectionAnimDuration = 0.2f;

    private IQueryObjectSetter objectSetter;
    public bool useAllDirectionsExpanding = false;
    private float backYOffsetForBottomItems = 10;

    public ModificatorsPackCtrl.Direction direction { get; private set; }

    void Awake()
    {
        objectSetter = GetComponent<IQueryObjectSetter>();
    }

    // Use this for initialization
    void Start()
    {
        if (useAllDirectionsExpanding)
        {
            // The first sibling under the parent expands Right, every other one Bottom.
            direction = transform.parent.GetSiblingIndex() == 0 ? ModificatorsPackCtrl.Direction.Right : ModificatorsPackCtrl.Direction.Bottom;
            SetAnchors(direction);

            if (_alphaAnim && direction == ModificatorsPackCtrl.Direction.Bottom)
            {
                AddBackgroundOffset();
            }
        }
        else
        {
            direction = ModificatorsPackCtrl.Direction.Bottom;
        }
    }

    void Update()
    {
        // Escape is left to popups while PopupsController reports one open.
        if (Input.GetKeyUp(KeyCode.Escape) && _sequensePanel != null && _sequensePanel.IsOpened && !UnitySingleton<PopupsController>.Instance.SomePopupOpened)
        {
            _sequensePanel.Hide();
        }
    }

    private void AddBackgroundOffset()
    {
        Transform tr = _alphaAnim.transform.FindChild("Selected");
        var pos = tr.localPosition;
        // Lifts the Selected child by 10 units for cells expanding Bottom.
        pos.y += backYOffsetForBottomItems;
        tr.localPosition = pos;
    }

    public void OnButtonClick()
    {
        objectSetter.FirstTimeShow(false);

        if (_sequensePanel == null)
        {
            _sequensePanel = GetComponentInParent<HintSequenceBehavour>();
        }

        _sequensePanel.SetSelection(objectSetter);
    }

    public virtual void PlaySelectionAnim(bool forward)
    {
        // Tweens progress to 0.5 when selecting and to -0.2 when deselecting, over
        // selectionAnimDuration seconds.
        DOTween.To(() => _alphaAnim.progress, val => _alphaAnim.progress = val, forward ? 0.5f : -0.2f, selectionAnimDuration);
    }
    
    private void SetAnchors(ModificatorsPackCtrl.Direction direction)
    {
        // Bottom puts anchor and pivot at the top centre (0.5, 1), Right at the bottom centre
        // (0.5, 0), then the offset is reset.
        float offset = direction == ModificatorsPackCtrl.Direction.Bottom ? 1 : 0;
        var val = new Vector2(0.5f, offset);
        _container.anchorMin = val;
        _container.anchorMax = val;
        _container.pivot = val;
        _container.anchoredPosition = Vector2.zero;
    }

    public void SetAdVideoAnimState(bool state)
    {
        if (_adVideoBoostObj.activeSelf != state)
        {
            _adVideoBoostObj.SetActive(state);
        }
    }

    public void SetBigBoostAnimState(bool state)
    {
        if (_bigBoostObj.activeSelf != state)
        {
            _bigBoostObj.SetActive(state);
            if (SetBigBoostAnim != null)
                SetBigBoostAnim(state);
        }
    }

    public void SetNameState(bool state)
    {
        if (_nameObj && _nameObj.activeSelf != state)
        {
            _nameObj.SetActive(state);
        }
    }
}
