// Stand-in for Unity's UI layout and clipping components: the layout groups, LayoutElement and RectMask2D.
// No layout is computed; they hold their settings and can be enabled and disabled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float minWidth { get; set; } = -1f;

        public virtual float preferredWidth { get; set; } = -1f;
    }

    public class RectMask2D : UIBehaviour
    {
    }
}
