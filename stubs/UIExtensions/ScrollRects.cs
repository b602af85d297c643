// Stand-in for the UI Extensions ScrollRectEx (a ScrollRect that nested scroll views use) and
// ScrollRectTweener (moves a ScrollRect's horizontal normalised position to a target over some seconds).
using System.Collections;

namespace UnityEngine.UI.Extensions
{
    public class ScrollRectEx : ScrollRect
    {
    }

    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectTweener : MonoBehaviour
    {
        private Coroutine _tween;

        public void ScrollHorizontal(float normalizedX, float duration)
        {
            if (_tween != null)
            {
                StopCoroutine(_tween);
            }

            _tween = StartCoroutine(Tween(normalizedX, duration));
        }

        private IEnumerator Tween(float target, float duration)
        {
            var scrollRect = GetComponent<ScrollRect>();
            var start = scrollRect.normalizedPosition.x;
            for (var t = 0f; t < duration; t += Time.deltaTime)
            {
                scrollRect.normalizedPosition = new Vector2(Mathf.Lerp(start, target, t / duration), scrollRect.normalizedPosition.y);
                yield return null;
            }

            scrollRect.normalizedPosition = new Vector2(target, scrollRect.normalizedPosition.y);
            _tween = null;
        }
    }
}
