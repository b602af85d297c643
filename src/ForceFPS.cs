/*
 * At start, sets the target frame rate and leaves fullscreen on screens taller than 1980 pixels
 * and at most 1080 wide.
 */
using UnityEngine;

public class ForceFPS : MonoBehaviour
{
    [SerializeField]
    private int _fpsToUse = 60;
    // Start is called before the first frame update
    void Start()
    {
        SetFps();
        ScreenSetup();
    }

    void SetFps()
    {
        // _fpsToUse defaults to 60 unless changed in the inspector.
        Application.targetFrameRate = _fpsToUse;
    }

    void ScreenSetup()
    {
        if (Screen.height > 1980 && Screen.width <= 1080)
        {
            Screen.fullScreen = false;
        }
    }
}
