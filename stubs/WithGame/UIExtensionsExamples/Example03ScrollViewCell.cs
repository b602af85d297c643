// Stand-in for the UI Extensions example cell of the third fancy scroll view: shows its item's message,
// tints its image when it is the selected cell, reports a tap to the view's context and moves across the
// view as its position goes from 0 to 1.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03ScrollViewCell : FancyScrollViewCell<Example03CellDto, Example03ScrollViewContext>, IPointerClickHandler
    {
        private const float PathLength = 1000f;
        private static readonly Color SelectedColor = new Color(0.3f, 0.8f, 1f);

        [SerializeField] private Text _message;
        [SerializeField] private Image _image;

        public override void UpdateContent(Example03CellDto itemData)
        {
            _message.text = itemData.Message;
            _image.color = Context.SelectedIndex == DataIndex ? SelectedColor : Color.white;
        }

        public override void UpdatePosition(float position)
        {
            transform.localPosition = new Vector3((position - 0.5f) * PathLength, 0f, 0f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Context.OnPressedCell(this);
        }
    }
}
