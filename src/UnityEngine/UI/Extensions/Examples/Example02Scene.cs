/*
 * Fills the example scroll view at start with twenty cells whose messages run from Cell 0 to Cell
 * 19.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples
{
  public class Example02Scene : MonoBehaviour
  {
    [SerializeField] Example02ScrollView scrollView;

    void Start ()
    {
      var data = Enumerable.Range (0, 20)
            .Select (i => new Example02CellDto () { Message = "Cell " + i })
            .ToList ();
      scrollView.UpdateData (data);
    }
  }
}
