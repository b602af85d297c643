// Stand-in for the UI Extensions FancyScrollView: one cell, cloned from cellBase into cellContainer, per
// data item. A scroll position is measured in items; a cell sits at (index - position) * cellInterval +
// cellOffset along the view, shown while that lies within 0..1, and is told that place. A context object
// may be shared by the view with all its cells.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class FancyScrollViewNullContext
    {
    }

    public abstract class FancyScrollView<TData, TContext> : MonoBehaviour
    {
        [Range(0.01f, 1f)] public float cellInterval = 0.2f;
        [Range(0f, 1f)] public float cellOffset = 0.5f;
        public GameObject cellBase;
        public Transform cellContainer;

        protected List<TData> cellData = new List<TData>();
        protected TContext context;

        private readonly List<FancyScrollViewCell<TData, TContext>> _cells = new List<FancyScrollViewCell<TData, TContext>>();
        private float _currentPosition;

        protected virtual void Awake()
        {
            cellBase.SetActive(false);
        }

        protected void UpdateContents()
        {
            while (_cells.Count < cellData.Count)
            {
                var cell = Instantiate(cellBase, cellContainer).GetComponent<FancyScrollViewCell<TData, TContext>>();
                cell.Context = context;
                _cells.Add(cell);
            }

            while (_cells.Count > cellData.Count)
            {
                Destroy(_cells[_cells.Count - 1].gameObject);
                _cells.RemoveAt(_cells.Count - 1);
            }

            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].DataIndex = i;
                _cells[i].UpdateContent(cellData[i]);
            }

            UpdatePosition(_currentPosition);
        }

        protected void UpdatePosition(float position)
        {
            _currentPosition = position;
            for (var i = 0; i < _cells.Count; i++)
            {
                var place = (i - position) * cellInterval + cellOffset;
                var visible = place >= 0f && place <= 1f;
                _cells[i].SetVisible(visible);
                if (visible)
                {
                    _cells[i].UpdatePosition(place);
                }
            }
        }
    }

    public abstract class FancyScrollView<TData> : FancyScrollView<TData, FancyScrollViewNullContext>
    {
    }

    public abstract class FancyScrollViewCell<TData, TContext> : MonoBehaviour
    {
        public int DataIndex { get; internal set; }

        public TContext Context { get; internal set; }

        public abstract void UpdateContent(TData itemData);

        /// <summary>Places the cell at position 0..1 along the view.</summary>
        public abstract void UpdatePosition(float position);

        public virtual void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }

    public abstract class FancyScrollViewCell<TData> : FancyScrollViewCell<TData, FancyScrollViewNullContext>
    {
    }
}
