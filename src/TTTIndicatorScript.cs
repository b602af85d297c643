/*
 * Shows or hides an indicator's Image and its child Text together. OnEnable caches both, and only
 * the Image's enabled state decides whether EnableMe or DisableMe does anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class TTTIndicatorScript : MonoBehaviour {
    private Image _myImage;
    private Text _myText;

    private void OnEnable() {
        _myImage = GetComponent<Image>();
        _myText = GetComponentInChildren<Text>();
    }

    public void EnableMe() {
        if (_myImage.enabled) {
            return;
        }
        _myImage.enabled = true;
        _myText.enabled = true;
    }

    public void DisableMe() {
        if (!_myImage.enabled) {
            return;
        }
        _myImage.enabled = false;
        _myText.enabled = false;
    }
}
