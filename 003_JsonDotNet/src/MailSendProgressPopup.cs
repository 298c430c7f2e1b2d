/*
 * Progress popup whose animation plays once over showTime seconds, because its speed is
 * 1/showTime, after which it closes itself.
 */
using UnityEngine;

public class MailSendProgressPopup : BasePopup {
	//serialized fields

	[SerializeField]
	private Animator animationAnimator;
	
	public void Show(float showTime) {
		animationAnimator.speed = 1f / showTime;
		animationAnimator.enabled = true;
		Invoke ("Hidden", showTime);
	}

	public void Hidden() {
		Close ();
	}
}
