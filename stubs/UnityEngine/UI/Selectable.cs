// Stand-in for Unity's UI controls: Selectable (interactable, target graphic), Button (a tap invokes
// onClick while it is active, enabled and interactable), Slider (value kept within its range) and
// InputField (the text the player typed; the host sets it).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        /// <summary>
        /// Only the flag counts here. Unity also gives false when a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }

            onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _maxValue = 1f;
        private float _value;

        public RectTransform fillRect { get; set; }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public virtual float value
        {
            get => _value;
            set => Set(value);
        }

        private void Set(float input)
        {
            // The lower bound is fixed at 0 here. Unity clamps to minValue and rounds when
            // wholeNumbers is set.
            var newValue = Mathf.Clamp(input, 0f, _maxValue);
            if (_value == newValue)
            {
                return;
            }

            _value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }
    }
}
