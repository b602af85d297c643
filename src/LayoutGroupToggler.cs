using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolling list might get laggy if multiple layout group exists
/// </summary>
public class LayoutGroupToggler : MonoBehaviour {

	void Start() {
		StartCoroutine(TurnOffLayoutGroup());
	}

	// Using coroutine to make sure layout group happens first, at least one frame
	private System.Collections.IEnumerator TurnOffLayoutGroup() {
		yield return new WaitForEndOfFrame();
		GetComponent<LayoutGroup>().enabled = false;
	}

	public void ToggleLayoutGroup() {
		StartCoroutine(EnumToggleLayoutGroup());
	}

	private System.Collections.IEnumerator EnumToggleLayoutGroup() {
		LayoutGroup myLayout = GetComponent<LayoutGroup>();
		myLayout.enabled = true;
		yield return new WaitForEndOfFrame();
		myLayout.enabled = false;
	}

}
