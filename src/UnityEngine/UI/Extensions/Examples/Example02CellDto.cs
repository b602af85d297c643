/*
 * Carries the text shown by one cell of the second example scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples
{
  public class Example02CellDto
  {
    public string Message;
  }
}
