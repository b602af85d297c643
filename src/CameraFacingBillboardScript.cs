/*
 * Turns this object each frame to match the main camera's rotation, so it always faces the view
 * like a flat billboard.
 */
using UnityEngine;

public class CameraFacingBillboardScript : MonoBehaviour {
	private Transform _camToFaceTransform = null;
	private Transform _thisTransform = null;
	private Vector3 _lookAtThis = Vector3.zero;

	void Start () {
		_thisTransform = this.transform;
		_camToFaceTransform = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
   		// Looks along the camera's forward and up directions rather than at its position.
   		_thisTransform.LookAt ( _thisTransform.position + _camToFaceTransform.rotation * Vector3.forward, _camToFaceTransform.rotation * Vector3.up);
	}
}
