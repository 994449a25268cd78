/*
 * Sets a UI image's fill amount, either at once or animated over 0.2 seconds, and turns on a
 * completion object when an animation ends at exactly 1. previousFillValue links the calls, so
 * each animation starts where the last one ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

	public Image progressBarFill;
	public ParticleSystem fillParticle;
	public RectTransform fillParticleTransform;
	public GameObject filledParticle;
	float previousFillValue;
	float width;

	void OnEnable(){
		// The width is read once on enable, so later resizes are not picked up.
		width = progressBarFill.rectTransform.rect.width;
	}

	void SetFillParticlePosition(){
		// Maps the 0..1 fill to an x offset from the bar's centre: a width of 200 at fill 0.75
		// gives 150 - 100 = 50.
		float fillEdgeX = (previousFillValue * width) - (width / 2.0f);
		fillParticleTransform.anchoredPosition = new Vector2 (fillEdgeX, fillParticleTransform.anchoredPosition.y);
	}

	public void SetFillValue(float newFillValue){
		StartCoroutine (AnimateFill (previousFillValue, newFillValue, 0.2f));
	}

	public void SetFillValueImmediate(float newFillValue){
		progressBarFill.fillAmount = newFillValue;
		// The next animated change starts from here.
		previousFillValue = newFillValue;
	}

	public void SetColor(Color color){
		progressBarFill.color = color;
	}

	IEnumerator AnimateFill(float fromValue, float toValue, float duration){
		float curDuration = 0.0f;
		float progress = 0.0f;
		float difference = toValue - fromValue;
		while (curDuration < duration){
			curDuration += Time.deltaTime;
			progress = curDuration / duration;
			progressBarFill.fillAmount = fromValue + (difference * progress);
			yield return new WaitForSeconds (0.01f);
		}
		previousFillValue = toValue;
		if (toValue == 1.0f) {
			filledParticle.SetActive (true);
		}
		// Snaps to the exact target, since the elapsed time rarely lands exactly on the duration.
		progressBarFill.fillAmount = toValue;
	}
}
