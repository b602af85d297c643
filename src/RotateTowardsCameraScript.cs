/*
 * Each frame, turns this object about the vertical axis to face the main camera. It skips the work
 * when neither the camera nor the object has moved since the last turn.
 */
using UnityEngine;

public class RotateTowardsCameraScript : MonoBehaviour
{
    private Transform _camToFaceTransform;
    private Transform _thisTransform;

    private Vector3 _tempCamPosition;
    private Vector3 _tempDancerPosition;

    private void Start()
    {
        _camToFaceTransform = Camera.main.transform;
        _thisTransform = transform;
    }

    private void Update()
    {
        LookAtCamera();
    }

    private void LookAtCamera()
    {
        if (_tempCamPosition.Equals(_camToFaceTransform.position) &&
            _tempDancerPosition.Equals(_thisTransform.position))
            return;

        _tempCamPosition = _camToFaceTransform.position;
        _tempDancerPosition = _thisTransform.position;

        Vector3 relativeVectorToCam = _tempCamPosition - _thisTransform.position;
        // Dropping the height difference keeps the rotation to yaw, so the object stays upright
        // rather than tilting toward a raised camera.
        relativeVectorToCam.y = 0;
        _thisTransform.rotation = Quaternion.LookRotation(relativeVectorToCam);
    }
}
