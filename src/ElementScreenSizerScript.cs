/*
 * Sets the element's preferred width to the current screen width once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementScreenSizerScript : MonoBehaviour
{
    private void Start()
    {
        GetComponent<LayoutElement>().preferredWidth = Screen.width;
    }
}
