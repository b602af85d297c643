/*
 * State shared by the second example's cells: the press callback and the selected index.
 */
using System;

namespace UnityEngine.UI.Extensions.Examples
{
  public class Example02ScrollViewContext
  {
    public Action<Example02ScrollViewCell> OnPressedCell;
    public int SelectedIndex;
  }
}
