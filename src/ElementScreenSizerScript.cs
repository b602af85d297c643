using UnityEngine;
using UnityEngine.UI;

public class ElementScreenSizerScript : MonoBehaviour
{
    private void Start()
    {
        LayoutElement le = GetComponent<LayoutElement>();
        le.preferredWidth = Screen.width;
    }
}
