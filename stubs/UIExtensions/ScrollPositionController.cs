// Stand-in for the UI Extensions ScrollPositionController: keeps a scroll position measured in items,
// glides it to an item over some seconds (ScrollTo) and reports each new position through
// OnUpdatePosition.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour
    {
        [Serializable]
        public class UpdatePositionEvent : UnityEvent<float>
        {
        }

        private int _dataCount;
        private float _position;
        private float _from;
        private float _to;
        private float _elapsed;
        private float _duration;
        private bool _scrolling;

        public UpdatePositionEvent OnUpdatePosition { get; } = new UpdatePositionEvent();

        public void SetDataCount(int dataCount)
        {
            _dataCount = dataCount;
        }

        public void ScrollTo(int index, float duration)
        {
            _from = _position;
            _to = Mathf.Clamp(index, 0, Mathf.Max(0, _dataCount - 1));
            _elapsed = 0f;
            _duration = duration;
            _scrolling = true;
        }

        private void Update()
        {
            if (!_scrolling)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            var t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
            _position = Mathf.Lerp(_from, _to, t);
            _scrolling = t < 1f;
            OnUpdatePosition.Invoke(_position);
        }
    }
}
