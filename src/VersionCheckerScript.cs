/*
 * Shows the application version in this object's Text when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionCheckerScript : MonoBehaviour {

	void Start ()
	{
	    GetComponent<Text>().text = Application.version;
	}
}
