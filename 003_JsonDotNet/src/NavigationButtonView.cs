/*
 * Navigation tab button inside a scrolled strip: it toggles selected and unselected sprites, plays
 * an unlock or new-item marker, and reports through its Action properties whether the button lies
 * outside the visible area. Unlocked and quest additions wait one frame so positions are current
 * before checking, then raise UnlockInvisibleTab or UnlockInvisibleQuestTab; OnContentDrag
 * re-checks while dragging and clears the hidden flags. The Action properties are invoked without
 * null checks, so they must be assigned before these paths run.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NavigationButtonView : MonoBehaviour
{
    [SerializeField] private RectTransform mainCanvasTransform;
    [SerializeField] private RectTransform contentTransform;
    [SerializeField] private GameObject _selectedSpriteObj;
    [SerializeField] private GameObject _unselectedSpriteObj;
    [SerializeField] private GameObject _boostAnimObj;
    [SerializeField] private NewIconWithParticles _unlockedAnimation;
    [SerializeField] private RectTransform _unlockedAnimTransform;

    private RectTransform rectTransformComponent;
    /// <summary>
    /// Set by Unlocked and cleared by Select; while set, AddedNewItemToTab leaves the full unlock
    /// animation running instead of switching to the new-icon-only one.
    /// </summary>
    private bool _isUnlocked;
    /// <summary>
    /// Margin in UI units added to positions in both visibility checks.
    /// </summary>
    private readonly int newItemShift = 10;

    public Action UnlockInvisibleTab { get; set; }
    public Action<bool> UnlockInvisibleQuestTab { get; set; }
    public Action BecameVisibleTab { get; set; }
    public bool IsUnlockedAndHidden { get; private set; }
    public bool IsUnlockedAndHiddenQuest { get; private set; }

    private void Awake()
    {
        rectTransformComponent = GetComponent<RectTransform>();
    }

    public void OnContentDrag()
    {
        if (CheckItemVisibility())
        {
            IsUnlockedAndHidden = false;
            // Fires whenever the button is inside the view, whether or not it was flagged hidden.
            BecameVisibleTab();
        }

        if (CheckQuestItemVisibility())
        {
            IsUnlockedAndHiddenQuest = false;
            UnlockInvisibleQuestTab(false);
        }
    }

    public void Select()
    {
        _isUnlocked = false;
        _selectedSpriteObj.SetActive(true);
        _unselectedSpriteObj.SetActive(false);

        if (_unlockedAnimation != null)
        {
            _unlockedAnimation.gameObject.SetActive(false);
        }
    }

    public void Unselect()
    {
        _selectedSpriteObj.SetActive(false);
        _unselectedSpriteObj.SetActive(true);
    }

    public void Unlocked()
    {
        if (_unlockedAnimation != null)
        {
            _isUnlocked = true;
            // Activates the GameObject first, which the StartCoroutine call below requires.
            gameObject.SetActive(true);
            _unlockedAnimation.ActivateWithParticles();
            ShowNewItemIcon();

            StartCoroutine(WaitWithUnlock());
        }
    }

    public void AddedNewItemToTab(bool isQuest = false)
    {
        if (_unlockedAnimation != null && !_isUnlocked)
        {
            _unlockedAnimation.ActivateOnlyNewIcon();
            ShowNewItemIcon();
        }

        if (isQuest)
        {
            StartCoroutine(WaitWithQuestUnlock());
        }
    }

    private void ShowNewItemIcon()
    {
        _unlockedAnimation.gameObject.SetActive(true);

        if (_unlockedAnimTransform != null)
        {
            _unlockedAnimTransform.localPosition = Vector3.zero;
            _unlockedAnimTransform.anchoredPosition = Vector2.zero;
        }

    }

    public void SetBoostAnimObjState(bool state)
    {
        if (_boostAnimObj.activeSelf != state)
        {
            _boostAnimObj.SetActive(state);
        }
    }

    private IEnumerator WaitWithUnlock()
    {
        // Waits for the end of the frame so positions reflect the newly shown tab.
        yield return new WaitForEndOfFrame();
        
        if (!CheckItemVisibility())
        {
            IsUnlockedAndHidden = true;
            UnlockInvisibleTab();
        }

        ShowNewItemIcon();
    }

    private IEnumerator WaitWithQuestUnlock()
    {
        yield return new WaitForEndOfFrame();

        if (!CheckQuestItemVisibility())
        {
            IsUnlockedAndHiddenQuest = true;
            UnlockInvisibleQuestTab(true);
        }
    }

    private bool CheckQuestItemVisibility()
    {
        // Hidden when the content offset plus 10 passes the button's x, e.g. content 0 and button
        // 5 gives 10 > 5.
        if (contentTransform.anchoredPosition.x + newItemShift > rectTransformComponent.anchoredPosition.x)
        {
            return false;
        }
        return true;
    }

    private bool CheckItemVisibility()
    {
        // Hidden when button x plus content offset plus 10 exceeds the canvas width, e.g. 1000 -
        // 100 + 10 = 910 fits a 1080-wide canvas.
        if (mainCanvasTransform.sizeDelta.x < (rectTransformComponent.anchoredPosition.x + contentTransform.anchoredPosition.x + newItemShift))
        {
            return false;
        }
        return true;
    }
}
