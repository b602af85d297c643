/*
 * Carries the text shown by one cell of the third example scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples
{
  public class Example03CellDto
  {
    public string Message;
  }
}
