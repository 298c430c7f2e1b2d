/*
 * Drives the hint panel for a selectable cell list. Choosing a setter through SetSelection or
 * SelectedSetter opens the hint inside the ModificatorsPackCtrl that contains the setter's object,
 * and choosing the same setter again, or null, closes it. Opening runs as a coroutine: it can
 * first close other open hints under the same ModificationWindowBehaviour one at a time, then
 * closes this list's previous pack, fills the panel with the setter's Modification and plays the
 * open animation. While a pack animates, the ScrollRect is set to Unrestricted with vertical
 * scrolling off, and it is set back to Elastic in the animation callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Analytics;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIQueryPairListCreator))]
public class HintSequenceBehavour : MonoBehaviour
{
    public GameObject HintPanelPrefab;
    public bool useMultipleHints;

    /// <summary>
    /// The setter whose hint is shown; null when nothing is selected.
    /// </summary>
    private IQueryObjectSetter _selectedSetter;

    public bool isPlaying
    {
        get { return _isPlaying; }
    }

    public bool IsOpened
    {
        get { return _isOpened; }
    }

    private bool _isPlaying;

    /// <summary>
    /// Last pack found by GetHintPack, kept as a fallback for when the setter's object no longer
    /// has a pack above it.
    /// </summary>
    private ModificatorsPackCtrl _packCtrl;
    /// <summary>
    /// Pack opened by the last ShowHint_ run; it is closed before a different pack opens and
    /// cleared by HideHint.
    /// </summary>
    private ModificatorsPackCtrl _lastOpenedPack;

    [SerializeField]
    private ScrollRect _scrollRect;

    /// <summary>
    /// Click gate for SetSelection; it stays false for 0.1 s after each accepted click.
    /// </summary>
    private bool isEnableClick;
    private bool _isOpened;

    /// <summary>
    /// Scroll speed, in content units per second, used by MoveContentToTarget.
    /// </summary>
    public float openHintScrollMoveSpeed = 350f;

    public bool useCentering = true;

    /// <summary>
    /// On re-enable, refills the current setter's hint panel with its Modification. With no setter
    /// there is no pack, so the shared selection holder is reset instead.
    /// </summary>
    private void OnEnable()
    {
        isEnableClick = true;
        var hintPack = GetHintPack();
        if (hintPack == null)
        {
            SelectedModificationHolder.Reset();
            return;
        }

        var hintPrefabCtrl = hintPack.GetHint(HintPanelPrefab);

        var modificationToShow = _selectedSetter.GetResultObject() as Modification;

        if (modificationToShow != null)
        {
            hintPrefabCtrl.FillData(modificationToShow);
        }
    }

    private void OnDisable()
    {
        // Closes the pack with animate set to false and then forgets the setter, so re-enabling
        // starts with nothing selected.
        HideHint(false);
        _selectedSetter = null;
    }

    private void Update()
    {
        // A destroyed Unity object compares equal to null, so this catches a setter whose object
        // was removed and closes its hint without animation.
        if (SelectedSetter != null)
        {
            var obj = SelectedSetter.GetGameObject();
            if (obj == null)
            {
                if (_lastOpenedPack != null)
                {
                    HideHint(false);
                }
                SelectedModificationHolder.Reset();
                _selectedSetter = null;
            }
        }
    }

    public IQueryObjectSetter SelectedSetter
    {
        get { return _selectedSetter; }
        set
        {
            // Clears the setter's selected state first; ShowHint_ sets it back to true if this
            // call turns into an open.
            if (value != null)
            {
                value.Selected(false);
            }
            // Toggle rule: the already selected setter, or null, closes the hint; any other setter
            // deselects the previous button and opens a new hint.
            if (_selectedSetter == value || value == null)
            {
                HideHint();
                _selectedSetter = null;
            }
            else
            {
                PlayOpenHintBtnSelectionAnim(_selectedSetter, false);
                _selectedSetter = value;
                ShowHint();
            }
        }
    }

    public void SetSelection(IQueryObjectSetter setter)
    {
        // Accepts at most one selection per 0.1 s; ClickBlockByTime is started by name and turns
        // clicks back on.
        if (isEnableClick)
        {
            isEnableClick = false;
            StartCoroutine("ClickBlockByTime");
            SelectedSetter = setter;
        }
    }

    /// <summary>
    /// Public close that also deselects the setter and clears the PopupsController hint flag; it
    /// does nothing when nothing is selected.
    /// </summary>
    public void Hide()
    {
        if (_selectedSetter != null)
        {
            HideHint();
            _selectedSetter.Selected(false);
            _selectedSetter = null;
            UnitySingleton<PopupsController>.Instance.SomeHintPanelOpened = false;
        }
    }

    private System.Collections.IEnumerator ClickBlockByTime()
    {
        yield return new WaitForSeconds(0.1f);

        isEnableClick = true;
    }

    private System.Collections.IEnumerator ShowHint_()
    {
        // This flag only covers the wait for other hints to close; everything after that yield
        // runs in the same frame.
        _isPlaying = true;

        var hintPack = GetHintPack();

        // Closes the hints of other HintSequenceBehavour lists in the same window, waiting for
        // each close to finish before this one opens.
        if (useMultipleHints)
        {
            var rootComp = GetComponentInParent<ModificationWindowBehaviour>();
            var openedHints = HaveOpenedMultipleHints(rootComp, hintPack);
            if (openedHints.Count > 0)
            {
                yield return StartCoroutine(CloseOpenedMultipleHints(openedHints));
            }
        }

        // Unity's bool test on _lastOpenedPack is false when it is null or destroyed. The previous
        // pack closes while the new one opens.
        if (_lastOpenedPack && hintPack != _lastOpenedPack)
        {
            SetScrollType(ScrollRect.MovementType.Unrestricted);
            _lastOpenedPack.Play(false, false, true, () =>
            {
                SetScrollType(ScrollRect.MovementType.Elastic);
            });
        }

        _selectedSetter.Selected(true);
        PlayOpenHintBtnSelectionAnim(SelectedSetter, true);

        var hintPrefabCtrl = hintPack.GetHint(HintPanelPrefab);

        // The panel gets the setter to buy from and this list's width for its grid stretchers
        // before it is activated.
        hintPrefabCtrl.BuyItemSetter = _selectedSetter;

        hintPrefabCtrl.FillData(_selectedSetter.GetResultObject() as Modification);

        hintPrefabCtrl.InitGridCellsStretchersWidth(GetComponent<RectTransform>().rect.width);

        hintPrefabCtrl.gameObject.SetActive(true);

        _lastOpenedPack = hintPack;
        SetScrollType(ScrollRect.MovementType.Unrestricted);
        // Plays with the first two arguments true, where the closing calls pass false; the scroll
        // mode is restored when the animation finishes.
        _lastOpenedPack.Play(true, true, true, () =>
        {
            SetScrollType(ScrollRect.MovementType.Elastic);
        });

        _isPlaying = false;
    }

    private IEnumerator CenterOnItem(ModificatorsPackCtrl pack)
    {
        RectTransform cTr = _scrollRect.content;
        RectTransform packTr = pack.transform as RectTransform;

        var packBeginY = -_scrollRect.viewport.InverseTransformPoint(packTr.parent.GetComponent<RectTransform>().position).y;

        packBeginY += _scrollRect.viewport.InverseTransformPoint(_scrollRect.content.position).y;

        var targetY = packBeginY + packTr.rect.height * packTr.GetSiblingIndex();
        Vector3 target = new Vector3(cTr.anchoredPosition.x, targetY, 0);

        var viewPortPosition = _scrollRect.viewport.position;
        var packPosition = packTr.position;

        if (viewPortPosition.y > packPosition.y || viewPortPosition.y < packPosition.y)
        {
            yield return StartCoroutine(MoveContentToTarget(cTr, target,
                () => !(cTr.anchoredPosition.y == target.y)));
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Moves anchoredPosition toward target at openHintScrollMoveSpeed per second, e.g. 350 × 0.02
    /// s = 7 units a frame. It stops when onDoneFunc returns false or the gap is within 2.5 units,
    /// then snaps exactly onto target.
    /// </summary>
    private IEnumerator MoveContentToTarget(RectTransform contentTr, Vector3 target, Func<bool> onDoneFunc)
    {
        while (onDoneFunc.Invoke())
        {
            contentTr.anchoredPosition = Vector3.MoveTowards(contentTr.anchoredPosition, target, Time.deltaTime * openHintScrollMoveSpeed);

            yield return null;
            if (Mathf.Abs(contentTr.anchoredPosition.y - target.y) <= 2.5f)
                break;
        }

        contentTr.anchoredPosition = target;
    }

    /// <summary>
    /// Collects other lists' open hints: active, not-closed packs under rootComp that are not the
    /// pack being opened and whose parent HintSequenceBehavour is not this one. Without rootComp it
    /// logs an error and returns an empty list.
    /// </summary>
    private List<HintSequenceBehavour> HaveOpenedMultipleHints(ModificationWindowBehaviour rootComp, ModificatorsPackCtrl hintPack)
    {
        List<HintSequenceBehavour> openedHints = new List<HintSequenceBehavour>();
        if (rootComp)
        {
            ModificatorsPackCtrl[] allPacks = rootComp.GetComponentsInChildren<ModificatorsPackCtrl>(false);
            for (int i = 0; i < allPacks.Length; i++)
            {
                GameObject go = allPacks[i].gameObject;
                bool isOpened = go.activeSelf && go != hintPack.gameObject && !allPacks[i].isClosed;
                if (isOpened)
                {
                    var hint = allPacks[i].GetComponentInParent<HintSequenceBehavour>();
                    if (hint != this)
                    {
                        openedHints.Add(hint);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Root ModificationWindowBehaviour does not found");
        }
        return openedHints;
    }

    /// <summary>
    /// Marks the hint closed, deselects the button and clears _lastOpenedPack at once. The scroll
    /// reset, the holder reset and CheckStates wait for the pack's close callback, or CheckStates
    /// runs straight away when there is no pack.
    /// </summary>
    private void HideHint(bool animate = true, bool resetSelected = false, Action onAnimDoneHandler = null)
    {
        _isOpened = false;
        PlayOpenHintBtnSelectionAnim(SelectedSetter, false);

        var hintPack = GetHintPack();

        if (hintPack != null)
        {
            SetScrollType(ScrollRect.MovementType.Unrestricted);
            hintPack.Play(false, false, animate, () =>
            {
                SetScrollType(ScrollRect.MovementType.Elastic);
                SelectedModificationHolder.Reset();
                CheckStates(resetSelected, onAnimDoneHandler);
            });
        }
        else
        {
            CheckStates(resetSelected, onAnimDoneHandler);
        }
        _lastOpenedPack = null;
    }

    /// <summary>
    /// Returns the nearest ModificatorsPackCtrl above the setter's object and caches it. If the
    /// object is destroyed or has no pack, it returns the cached pack; with no setter it returns
    /// null.
    /// </summary>
    private ModificatorsPackCtrl GetHintPack()
    {
        if (SelectedSetter == null)
            return null;

        var go = SelectedSetter.GetGameObject();

        ModificatorsPackCtrl pack = null;
        if (go)
        {
            pack = go.GetComponentInParent<ModificatorsPackCtrl>();
        }

        if (pack)
        {
            _packCtrl = pack;
        }
        else
        {
            pack = _packCtrl;
        }

        return pack;
    }

    /// <summary>
    /// A forward of true plays the button's selection animation and hides its name, and false
    /// reverses both. A BuildingSetter on the same object gets the same selected flag. Returns the
    /// button, or null when the setter or its object is missing.
    /// </summary>
    private OpenHintCellButton PlayOpenHintBtnSelectionAnim(IQueryObjectSetter setter, bool forward)
    {
        OpenHintCellButton openHintBtn = null;
        if (setter != null && setter.GetGameObject() != null)
        {
            BuildingSetter buildingSetter = setter.GetGameObject().GetComponent<BuildingSetter>();
            openHintBtn = setter.GetGameObject().GetComponent<OpenHintCellButton>();
            if (openHintBtn)
            {
				openHintBtn.PlaySelectionAnim(forward);
				openHintBtn.SetNameState(!forward);
			}

            if (buildingSetter)
            {
                buildingSetter.SetSelected(forward);
            }
        }
        return openHintBtn;
    }

    private void ShowHint()
    {
        // The coroutine runs synchronously up to its first yield, so without multiple hints the
        // whole open has already happened when _isOpened is set.
        StartCoroutine(ShowHint_());
        _isOpened = true;
    }

    private void SetScrollType(ScrollRect.MovementType scrollType)
    {
        // Vertical drag is off while the content is Unrestricted during animations and back on for
        // any other movement type.
        _scrollRect.vertical = scrollType != ScrollRect.MovementType.Unrestricted;
        _scrollRect.movementType = scrollType;
    }

    /// <summary>
    /// resetSelected forgets the setter after a close; onAnimDoneHandler tells callers such as
    /// CloseOpenedMultipleHints that the close is done.
    /// </summary>
    private void CheckStates(bool resetSelected, Action onAnimDoneHandler)
    {
        if (resetSelected)
        {
            _selectedSetter = null;
        }
        if (onAnimDoneHandler != null)
        {
            onAnimDoneHandler();
        }
    }

    /// <summary>
    /// Closes hints one after another: each one waits for its close callback and then 0.15 s before
    /// the next starts.
    /// </summary>
    private IEnumerator CloseOpenedMultipleHints(List<HintSequenceBehavour> openedHints)
    {
        for (int i = 0; i < openedHints.Count; i++)
        {
            bool isFinished = false;

            openedHints[i].HideHint(true, true, () => 
            {
                isFinished = true;
            });

            yield return new WaitWhile(() => { return !isFinished; });

            yield return new WaitForSeconds(0.15f);
        }
    }
}
