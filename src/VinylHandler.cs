/*
 * Sends mouse press, drag and release on this vinyl's collider to the RecordController on its
 * parent object.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class VinylHandler : MonoBehaviour
{
    private RecordController _recordController;

	void Start ()
	{
	    // The parent must have a RecordController, or the mouse handlers below will have nothing
	    // to call.
	    _recordController = transform.parent.GetComponent<RecordController>();
	}

    void OnMouseDown()
    {
        _recordController.StartVinylDrag();
    }

    void OnMouseDrag()
    {
        _recordController.DraggingVinyl();
    }

    void OnMouseUp()
    {
        _recordController.StopVinylDrag();
    }
}
