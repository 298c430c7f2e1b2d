/*
 * Fades an Image's alpha up and down between 0 and 1 so that it acts as a blinking caret. The
 * image is shown only while the watched Text is empty or reads "0".
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingCaret : MonoBehaviour 
{
	[SerializeField] Text inputField;
	
	Image imageComponent;
	
	readonly float aMin = 0f;
	readonly float aMax = 1f;
	readonly float speed = 4f;
	
	bool isRising = false;
	
	void Awake() {
		imageComponent = GetComponent<Image>();
	}
	
	void OnEnable() {
		SetupBlinking();
	}
	
	public void OnInputFieldValueChanged() {
		SetupBlinking();
	}
	
	/// <summary>
	/// Alpha changes at 4 units per second, so one fade in or out takes about 0.25 s; blinking
	/// pauses while the Text component is disabled.
	/// </summary>
	void Update() {
		if (!inputField.enabled) {
			return;
		}
		if (isRising) {
			if (imageComponent.color.a < aMax) {
				ChangeAlpha(imageComponent.color.a + Time.deltaTime * speed);
			} else {
				ChangeAlpha(aMax);
				isRising = false;
			}
		} else {
			if (imageComponent.color.a > aMin) {
				ChangeAlpha(imageComponent.color.a - Time.deltaTime * speed);
			} else {
				ChangeAlpha(aMin);
				isRising = true;
			}
		}
	}
	
	void ChangeAlpha(float neededValue) {
		Color color = imageComponent.color;
		color.a = neededValue;
		imageComponent.color = color;
	}
	
	/// <summary>
	/// Checked again on enable and on every value change. Update keeps changing alpha even while
	/// the image is hidden.
	/// </summary>
	void SetupBlinking() {
		if (string.IsNullOrEmpty(inputField.text) || inputField.text.Equals("0")) {
			imageComponent.enabled = true;
		} else {
			imageComponent.enabled = false;
		}
	}
}
