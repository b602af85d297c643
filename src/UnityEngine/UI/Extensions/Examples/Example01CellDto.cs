/*
 * Carries the text shown by one cell of the first example scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples
{
  public class Example01CellDto
  {
    public string Message;
  }
}
