// Stand-in for the UI Extensions graphic effects: the outlines NicerOutline and BestFitOutline (a Shadow's
// effectColor; nothing is drawn here) and SoftMaskScript, whose CutOff sets how much of the
// masked graphic shows.
namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : Shadow
    {
    }

    public class BestFitOutline : Shadow
    {
    }

    public class SoftMaskScript : MonoBehaviour
    {
        [Range(0f, 1f)] public float CutOff;
    }
}
