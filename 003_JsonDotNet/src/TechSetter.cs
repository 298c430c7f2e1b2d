/*
 * Shows one tech modification as a cell in one of three states and fades an open-background
 * highlight in and out. UpdateData caches the modification, icon and name on first use only, then
 * recomputes the state on every call. Selection is coordinated through the static SetterSelected
 * event: deselecting any setter raises it and every enabled setter fades its highlight to 0, while
 * Selected(true) fades just this one to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TechSetter : UIQuerryBaseObjectSetter {

    private const float animSpeed = 3.5f;

	[SerializeField]
	private Image background;

	[SerializeField]
	private Image openTechBackground;

	[SerializeField]
	private Image plusIcon;

	[SerializeField]
	private Image iconView;

	[SerializeField]
	private Text techName;

	[SerializeField]
	private Color cannotAffordColor;

	[SerializeField]
	private Color purchasedTextColor;

	[SerializeField]
	private Color purchasedBacksColor;

	[SerializeField]
	private Material cannotAffordMaterial;

	[SerializeField]
	private Material canAffordMaterial;

	[SerializeField]
	private Material normalMaterial;

	/// <summary>
	/// Starts with an empty handler so raising it never needs a null check.
	/// </summary>
	public	static	event	TechSetterDelegate	SetterSelected = ()=>{};

	public enum State {
		CannotAfford,
		CanAfford,
		Purchased
	}
	public delegate void TechSetterDelegate();

	/// <summary>
	/// Alpha is reset on enable and disable so the highlight never starts half faded.
	/// </summary>
	void OnEnable() {
		SetterSelected += ChangeSetter;
        SetOpenBackAlpha(0.0f);
	}

	void OnDisable() {
		SetterSelected -= ChangeSetter;
        SetOpenBackAlpha(0.0f);
	}

	public override void UpdateData(object item) {
		_currentObject = item;
		if(_currentObject is Modification) {

			// Only the first modification is kept; later items update _currentObject but not the
			// displayed modification.
			if(_currModification == null) {
				_currModification = _currentObject as Modification;
			}

			if(iconView.sprite == null) {
				iconView.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(_currModification.IconId, 
					true, false, _currModification.ModificationType);
			}

			if(string.IsNullOrEmpty(techName.text)) {
				techName.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(_currModification.NameLocId);
			}
            
            SetState(GetState());
		}
	}

	public override void Selected(bool isShow) {
		if(!isShow) {
			SetterSelected();
		}else {
			// StartCoroutine cannot run on an inactive object, hence the check; stopping first
			// keeps two fades from fighting over alpha.
			if(isActiveAndEnabled) {
				StopAllCoroutines();
				StartCoroutine(ShowHideOpenBack(1.0f));
			}
		}
	}

	string CheckModificationType() {
		string checkStr = _currModification.Id;
		checkStr = checkStr.RemoveExclamationMark();
		return "!" + checkStr;
	}

	/// <summary>
	/// CannotAfford is the default, CanAfford when the activation effects can be used, and
	/// Purchased overrides both when the inventory holds a positive, active count of the
	/// "!"-prefixed id.
	/// </summary>
	State GetState() {
		State newState = State.CannotAfford;

		string typeId = CheckModificationType();

		var activationEffects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(_currModification.ActivationEffectId);
		var modificationResult = new EffectResults(activationEffects);
		
		bool canUse = _currModification.CanUse(modificationResult);
		if(canUse) {
			newState = State.CanAfford;
		}

		float modCount = CharpSingleton<InventoryBridge>.Instance.GetCountOf(typeId);
		if(modCount > 0 && CharpSingleton<InventoryBridge>.Instance.IsActive(typeId)) {
			newState = State.Purchased;
		}

		return newState;
	}

	void SetState(State state) {
		if(state == State.CanAfford) {
			plusIcon.enabled = true;
			iconView.color = Color.white;
			techName.enabled = true;
			techName.color = Color.white;
			background.color = Color.white;
			ChangeOpenTechBackState(Color.white, normalMaterial);
		} else if(state == State.CannotAfford) {
			plusIcon.enabled = false;
			iconView.color = cannotAffordColor;
			techName.enabled = true;
			techName.color = cannotAffordColor;
			background.color = Color.white;
			ChangeOpenTechBackState(Color.white, cannotAffordMaterial);
		} else if(state == State.Purchased) {
			plusIcon.enabled = false;
			iconView.color = purchasedBacksColor;
			techName.enabled = true;
			techName.color = purchasedTextColor;
			background.color = purchasedBacksColor;
			ChangeOpenTechBackState(purchasedBacksColor, normalMaterial);
			FirstTimeShow(false);
		} else {
			Debug.LogErrorFormat("State {0} does not exist", state);
		}
	}

	/// <summary>
	/// The previous alpha is put back after the colour change so a running fade is not reset.
	/// </summary>
	void ChangeOpenTechBackState(Color newColor, Material newMaterial) {
		float alpha = openTechBackground.color.a;
		openTechBackground.color = newColor;
		SetOpenBackAlpha(alpha);
	}

	void ChangeSetter() {
        StopAllCoroutines();
        StartCoroutine(ShowHideOpenBack(0.0f));
	}

    void SetOpenBackAlpha(float alpha) {
        Color c = openTechBackground.color;
        c.a = alpha;
        openTechBackground.color = c;
    }

    /// <summary>
    /// Steps alpha by deltaTime times 3.5 each frame until within 0.1 of the target, then snaps to
    /// it; a fade from 0 to 1 takes about 0.26 seconds.
    /// </summary>
    IEnumerator ShowHideOpenBack(float alphaValue) {
        while(Mathf.Abs(openTechBackground.color.a - alphaValue) > 0.1f) {
            Color currColor = openTechBackground.color;
            if(currColor.a > alphaValue) {
                currColor.a -= Time.deltaTime * animSpeed;
            }else {
                currColor.a += Time.deltaTime * animSpeed;
            }
            openTechBackground.color = currColor;
            yield return null;
        }
        SetOpenBackAlpha(alphaValue);
    }

}
