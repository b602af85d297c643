// Stand-in for the UI Extensions page snappers ScrollSnap and HorizontalScrollSnap: the pages are the
// children of the ScrollRect's content, laid out horizontally; the page shown follows the ScrollRect's
// horizontal normalised position, and changing page snaps that position to the page.
namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour
    {
        /// <summary>The page shown at Start.</summary>
        public int StartingPage;

        private void Start()
        {
            ChangePage(StartingPage);
        }

        public int CurrentPage()
        {
            return SnapPages.Current(GetComponent<ScrollRect>());
        }

        public void ChangePage(int page)
        {
            SnapPages.GoTo(GetComponent<ScrollRect>(), page);
        }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int CurrentPage => SnapPages.Current(GetComponent<ScrollRect>());

        public void GoToScreen(int screenIndex)
        {
            SnapPages.GoTo(GetComponent<ScrollRect>(), screenIndex);
        }
    }

    internal static class SnapPages
    {
        internal static int Current(ScrollRect scrollRect)
        {
            var last = scrollRect.content.childCount - 1;
            return last <= 0 ? 0 : Mathf.Clamp(Mathf.RoundToInt(scrollRect.normalizedPosition.x * last), 0, last);
        }

        internal static void GoTo(ScrollRect scrollRect, int page)
        {
            var last = scrollRect.content.childCount - 1;
            var x = last <= 0 ? 0f : (float)Mathf.Clamp(page, 0, last) / last;
            scrollRect.normalizedPosition = new Vector2(x, scrollRect.normalizedPosition.y);
        }
    }
}
