// Stand-in for Unity's UI ScrollRect: its content and the scroll position as a
// normalised pair (0 = left/bottom, 1 = right/top) kept as data; a change is reported by onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 _normalizedPosition;

        public RectTransform content { get; set; }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                if (_normalizedPosition == value)
                {
                    return;
                }

                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
