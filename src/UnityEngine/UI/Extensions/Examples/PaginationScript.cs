/*
 * Clicking this object sends the horizontal scroll snap to its Page; with no snap assigned the
 * click does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Examples
{
  public class PaginationScript : MonoBehaviour, IPointerClickHandler
  {
    public HorizontalScrollSnap hss;
    public int Page = 0;

    public void OnPointerClick (PointerEventData eventData)
    {
      if (hss != null)
        hss.GoToScreen (Page);
    }

  }
}
