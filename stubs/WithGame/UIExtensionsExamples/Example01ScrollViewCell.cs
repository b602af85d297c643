// Stand-in for the UI Extensions example cell of the first fancy scroll view: shows its item's message and
// moves down the view as its position goes from 0 to 1.
namespace UnityEngine.UI.Extensions.Examples
{
    public class Example01ScrollViewCell : FancyScrollViewCell<Example01CellDto>
    {
        private const float PathLength = 1000f;

        [SerializeField] private Text _message;

        public override void UpdateContent(Example01CellDto itemData)
        {
            _message.text = itemData.Message;
        }

        public override void UpdatePosition(float position)
        {
            transform.localPosition = new Vector3(0f, (0.5f - position) * PathLength, 0f);
        }
    }
}
