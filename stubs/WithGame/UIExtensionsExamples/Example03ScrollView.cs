// Stand-in for the UI Extensions example scroll view of the third example: fed by UpdateData and moved by
// its position controller like the first; a pressed cell becomes the selected one and is scrolled to.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03ScrollView : FancyScrollView<Example03CellDto, Example03ScrollViewContext>
    {
        private const float ScrollDuration = 0.4f;

        [SerializeField] private ScrollPositionController scrollPositionController;

        protected override void Awake()
        {
            base.Awake();
            scrollPositionController.OnUpdatePosition.AddListener(UpdatePosition);
            context = new Example03ScrollViewContext { OnPressedCell = OnPressedCell };
        }

        public void UpdateData(List<Example03CellDto> data)
        {
            cellData = data;
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }

        private void OnPressedCell(Example03ScrollViewCell cell)
        {
            context.SelectedIndex = cell.DataIndex;
            scrollPositionController.ScrollTo(cell.DataIndex, ScrollDuration);
            UpdateContents();
        }
    }
}
