/*
 * Fades a canvas group in or out over two seconds with coroutines. Show and Hide start the fade
 * and return its duration, so callers can wait that long before acting.
 */
using UnityEngine;

/// <summary>
/// Loading screen that covers scene change.
/// </summary>
public class LoadingUiHandler : Singleton<LoadingUiHandler> {

	[SerializeField] private CanvasGroup _faderCanvasGroup;
	private const float ShowDuration = 2;
	private const float HideDuration = 2;

	public float Show() {
		StartCoroutine(FadeIn());
		return ShowDuration;
	}

	public float Hide() {
		StartCoroutine(FadeOut());
		return HideDuration;
	}

	private System.Collections.IEnumerator FadeIn() {
		_faderCanvasGroup.alpha = 0;
		_faderCanvasGroup.gameObject.SetActive(true);
		float lerpTimer = 0;
		while (_faderCanvasGroup.alpha < 1) {
			// lerpTimer grows by frame time divided by the duration, so alpha is about 0.5 after
			// one second and reaches 1 after about two seconds of frames.
			lerpTimer += Time.deltaTime / ShowDuration;
			_faderCanvasGroup.alpha = Mathf.Lerp(0, 1, lerpTimer);
			yield return null;
		}
		yield return null;
	}

	private System.Collections.IEnumerator FadeOut() {
		_faderCanvasGroup.alpha = 1;
		float lerpTimer = 0;
		while (_faderCanvasGroup.alpha > 0) {
			lerpTimer += Time.deltaTime / HideDuration;
			_faderCanvasGroup.alpha = Mathf.Lerp(1, 0, lerpTimer);
			yield return null;
		}
		// The fader object is deactivated only after alpha has reached 0.
		_faderCanvasGroup.gameObject.SetActive(false);
		yield return null;
	}

}
