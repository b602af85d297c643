/*
 * Forwards mouse clicks on the mixer to GameController and exposes flashing calls on the
 * ObjectFlasherScript fetched from the same object at Start.
 */
using UnityEngine;

/// <summary>
/// Handles interactions with the mixer in the gig scene
/// </summary>
public class MixerObjectHandler : Singleton<MixerObjectHandler> {

	private ObjectFlasherScript _myObjectFlasherScript;

	void Start () {
		_myObjectFlasherScript = GetComponent<ObjectFlasherScript>();
	}


	private void OnMouseDown() {
		Singleton<GameController>.Instance.MixerObjectClicked();
	}

	public void FlashMixer(float waitSeconds, float durationSeconds) {
		// FlashMixer does nothing when no ObjectFlasherScript was found at Start.
		if (_myObjectFlasherScript != null) {
			_myObjectFlasherScript.FlashObject(waitSeconds, durationSeconds);
		}
	}

	public void FlashMixerUntilStopped() {
		_myObjectFlasherScript.FlashUntilStopped(Constants.FlashingColorRed);
	}

	public void StopFlashingMixer() {
		_myObjectFlasherScript.StopFlashing();
	}

}
