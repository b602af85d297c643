/*
 * Moves the crossfader knob between three x positions set in the inspector, and turns its flashing
 * on and off through an ObjectFlasherScript on the same object.
 */
using UnityEngine;

public class CrossFaderHandler : Singleton<CrossFaderHandler>
{
    [SerializeField] private float _faderRightPosition;
    [SerializeField] private float _faderLeftPosition;
    [SerializeField] private float _faderMiddlePosition;

    private ObjectFlasherScript _myFlasher;

    private void Start()
    {
        // The flasher is fetched in Start, so StartFlashing and StopFlashing need Start to have
        // run first.
        _myFlasher = GetComponent<ObjectFlasherScript>();
    }

    public void FadeToRight()
    {
        // Only the local x changes; y and z are kept.
        transform.localPosition = new Vector3(_faderRightPosition, transform.localPosition.y, transform.localPosition.z);
    }

    public void FadeToLeft()
    {
        transform.localPosition = new Vector3(_faderLeftPosition, transform.localPosition.y, transform.localPosition.z);
    }

    public void FadeToMiddle()
    {
        transform.localPosition = new Vector3(_faderMiddlePosition, transform.localPosition.y, transform.localPosition.z);
    }

    public void StartFlashing()
    {
        _myFlasher.FlashUntilStopped(default(Color));
    }

    public void StopFlashing()
    {
        _myFlasher.StopFlashing();
    }
}
