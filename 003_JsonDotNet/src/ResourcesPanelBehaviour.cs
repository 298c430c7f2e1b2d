/*
 * Slides a content strip horizontally between a raw-resources panel and a crafted-items panel,
 * animating the container's anchored position with DOTween. Arrow clicks and ItemCrafted events
 * trigger a switch. After a craft the view moves to the crafted panel, and a two-second coroutine
 * moves it onward again if it is still there. GameReset returns to raw resources and hides the
 * arrows. _midItem records the shown panel, _x is where the next panel gets placed, and
 * _isChangingActive blocks a new switch while a slide runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ResourcesPanelBehaviour : MonoBehaviour, IEventSubscriber {
    [SerializeField]
    private RectTransform _contentRect;
    [SerializeField]
    private RectTransform _rawResPanel;
    [SerializeField]
    private RectTransform _craftResPanel;
    [SerializeField]
    private GameObject _leftArrow;
    [SerializeField]
    private GameObject _rightArrow;
    [SerializeField]
    private CraftedChildCounter _craftedItemsParent;

    public float panelChangingSpeed = 0.5f;

    /// <summary>
    /// Set for the slide's duration in MovePanel_ and cleared there or in WaitToSwitchBack.
    /// SwitchPanel returns early while it is true.
    /// </summary>
    bool _isChangingActive;

    RectTransform _midItem;

    /// <summary>
    /// X position given to the panel placed next to the visible one. SetPosition moves it one
    /// content width, and UpdateContainerPos moves it back.
    /// </summary>
    float _x;

    /// <summary>
    /// Handle to the pending WaitToSwitchBack coroutine, or null when none waits. It is kept so
    /// that a new craft can stop and restart the timer.
    /// </summary>
    System.Collections.IEnumerator corout;
    /// <summary>
    /// Resource panel components and aniamtions
    /// </summary>
    #region resource panel

    private void OnEnable()
    {
        _craftedItemsParent.WeHaveCraftedItems += ActivateArrows;
        CharpSingleton<EventController>.Instance.Subscribe("GameReset", this);
        CharpSingleton<EventController>.Instance.Subscribe("ItemCrafted", this);
    }

    private void OnDisable()
    {
        _craftedItemsParent.WeHaveCraftedItems -= ActivateArrows;
        CharpSingleton<EventController>.Instance.Unsubscribe("GameReset", this);
        CharpSingleton<EventController>.Instance.Unsubscribe("ItemCrafted", this);
    }

    private void Awake()
    {
        corout = null;
        ActivateArrows(false);
    }

    private void Start()
    {
        PrepareContentPanelsView();
        _midItem = _rawResPanel;
    }

    public void ClickArrow(int directionSign)
    {
        SwitchPanel(directionSign);
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

    public void OnEvent(string eventName)
    {
        switch (eventName)
        {
            case "ItemCrafted":
                ItemCrafted();
                break;
            case "GameReset":
                MoveToRawResources();
                break;
        }
    }

    private void ItemCrafted()
    {
        ActivateArrows(true);
        // A craft while raw resources show, or while a wait is pending, restarts the two-second
        // timer, so repeated crafts push the switch back.
        if (_midItem == _rawResPanel || corout != null)
        {
            StartNewWaitToSwitchBack();
        }
        if (_midItem == _rawResPanel)
        {
            this.SwitchPanel(1);
        }
    }

    private void MoveToRawResources()
    {
        if(_midItem == _craftResPanel)
        {
            // Mathf.Sign(0) returns 1, so this slides in the same direction as a rightward switch.
            SwitchPanel(0);
        }
        ActivateArrows(false);
    }

    private void ActivateArrows(bool activate)
    {
        _leftArrow.SetActive(activate);
        _rightArrow.SetActive(activate);
    }

    private void PrepareContentPanelsView()
    {
        for (int i = 0; i < _contentRect.childCount; i++)
        {
            RectTransform panelRect = (RectTransform)_contentRect.GetChild(i);
            // Each child gets the viewport size and sits side by side, child i at x = i * width.
            // For example, with a width of 600 the second child sits at 600.
            panelRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _contentWidth);
            panelRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _contentRect.rect.height);
            panelRect.anchoredPosition = new Vector2(_contentWidth * i, panelRect.anchoredPosition.y);
        }
    }

    private float _contentWidth
    {
        get { return _contentRect.rect.width; }
    }

    private void SwitchPanel(int directionSign)
    {
        if (_isChangingActive)
            return;

        // Any non-negative value counts as rightward, since Mathf.Sign returns 1 for zero.
        bool moveToRight = Mathf.Sign(directionSign) > 0;

        // The incoming panel is placed one width beyond _x before the container slides, so it is
        // already adjacent during the tween.
        SwapItems(moveToRight);

        Vector2 toPos = _contentRect.anchoredPosition;
        // Moving right slides the container left by one width, for example from 0 to -600 for a
        // 600-wide viewport.
        toPos.x += moveToRight ? -_contentWidth : _contentWidth;
        MovePanel(toPos,() =>
        {
            UpdateContainerPos(moveToRight);
        });

    }

    private void SwapItems(bool right)
    {
        if (_midItem == _rawResPanel)
        {
            SetPosition(_craftResPanel, right);
            _midItem = _craftResPanel;
        }
        else
        {
            SetPosition(_rawResPanel, right);
            _midItem = _rawResPanel;
        }
    }

    private void SetPosition(RectTransform tr, bool right)
    {
        _x += right ? _contentWidth : -_contentWidth;
        Vector3 pos = tr.anchoredPosition;
        pos.x = _x;
        tr.anchoredPosition = pos;
    }

    private void MovePanel(Vector2 to, System.Action onDoneHandler = null)
    {
        StartCoroutine(MovePanel_(to, onDoneHandler));
    }

    private IEnumerator MovePanel_(Vector2 to, System.Action onDoneHandler = null)
    {
        if (!_isChangingActive)
        {
            _isChangingActive = true;
            // The tween and the wait both last panelChangingSpeed seconds, so the lock clears and
            // onDoneHandler runs about when the slide ends.
            DOTween.To(() =>
            {
                return _contentRect.anchoredPosition;
            }, (Vector2 newPos) =>
            {
                _contentRect.anchoredPosition = newPos;  // this is the property you're tweening
            }, to, panelChangingSpeed);

            yield return new WaitForSeconds(panelChangingSpeed);
            _isChangingActive = false;

            if (onDoneHandler != null)
                onDoneHandler();
        }
		
    }

    private void UpdateContainerPos(bool right)
    {
        // After the slide, the container shifts back one width and both panels shift the opposite
        // way. On-screen positions stay the same, while coordinates stay near the origin instead
        // of growing with each switch.
        if (right)
        {
            AddAnchoredPosX(_contentRect, _contentWidth);
            AddAnchoredPosX(_rawResPanel, -_contentWidth);
            AddAnchoredPosX(_craftResPanel, -_contentWidth);
            _x -= _contentWidth;
        }
        else
        {
            AddAnchoredPosX(_contentRect, -_contentWidth);
            AddAnchoredPosX(_rawResPanel, _contentWidth);
            AddAnchoredPosX(_craftResPanel, _contentWidth);
            _x += _contentWidth;
        }
    }

    private void AddAnchoredPosX(RectTransform tr, float x)
    {
        Vector2 pos = tr.anchoredPosition;
        pos.x += x;
        tr.anchoredPosition = pos;
    }

    private void StartNewWaitToSwitchBack()
    {

        if (corout != null)
            StopCoroutine(corout);

        // start next gen
        corout = WaitToSwitchBack();
        StartCoroutine(corout);
    }

    // wait to switch back again to the begining
    private System.Collections.IEnumerator WaitToSwitchBack(){
        yield return new WaitForSeconds(2);

        // The lock is cleared here as well, so this timed switch is not refused by SwitchPanel.
        _isChangingActive = false;
        corout = null;

        // If the crafted panel is still shown after two seconds, the view slides onward again.
        if (_midItem == _craftResPanel)
        {
            SwitchPanel(1);
        }
    }

    public bool IsCraftSelected
    {
        get { return _midItem == _craftResPanel; }
    }

    #endregion

}
