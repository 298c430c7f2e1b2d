/*
 * Plays the age-change sequence. OnEnableSetup disables the animator and hides both images.
 * StartPlaying shows the main image and plays "AgeChangeAnimation". An animation event then calls
 * SunAnimationEnds, which loads the new age's title sprite and fades it in. When the fade
 * finishes, AgeAnimationEndsAction is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ChangeAgeAnimation : MonoBehaviour {
	const string ageTitlePath = "Icons/Ages/Age Titles/";

	[SerializeField]
	Image newAgeTitle;

	Animator changeAgeAnimator;
	Image changeAgeImage;
	public System.Action AgeAnimationEndsAction;

	void Awake() {
		changeAgeImage = GetComponent<Image>();
		changeAgeAnimator = GetComponent<Animator>();
	}

	public void OnEnableSetup() {
		if(changeAgeAnimator == null) {
			return;
		}

		changeAgeAnimator.enabled = false;
		// Returns early when Awake found no Animator, so a missing component leaves both images
		// untouched.
		SetAgeImageAlpha(changeAgeImage, 0);
		SetAgeImageAlpha(newAgeTitle, 0);
	}

	public void StartPlaying() {
		changeAgeAnimator.enabled = true;
		SetAgeImageAlpha(changeAgeImage, 1);
		SetAgeImageAlpha(newAgeTitle, 0);
		changeAgeAnimator.Play("AgeChangeAnimation");
	}

	//Fires From Animaton
	public void SunAnimationEnds() {
		string ageId = Age.Instance.CurrentAge.Id;
		newAgeTitle.sprite = ResLoader.Load<Sprite>(ageTitlePath + ageId);
		StartCoroutine(ChangeTitleAlpha());
	}

	public void Close() {
        OnEnableSetup();
    }

	void SetAgeImageAlpha(Image image, float value) {
		Color color = image.color;
		color.a = value;
		image.color = color;
	}

	IEnumerator ChangeTitleAlpha() {
		while (newAgeTitle.color.a < 1) {
			// Alpha rises by twice the frame time, so a fade from 0 to 1 takes about half a
			// second.
			SetAgeImageAlpha(newAgeTitle, newAgeTitle.color.a + Time.deltaTime * 2);
			yield return null;
		}
		AgeAnimationEndsAction.Invoke();
	}
}
