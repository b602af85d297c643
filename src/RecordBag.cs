/*
 * Releasing the left mouse button over this object toggles its bag index.
 */
using UnityEngine;

public class RecordBag : MonoBehaviour {

	[SerializeField] private int _bagIndex;
	
	private void OnMouseOver() {
		if (Input.GetMouseButtonUp(0)) {
			RecordBagHandler.Instance.ToggleRecordBag(_bagIndex);
		}
	}
}
