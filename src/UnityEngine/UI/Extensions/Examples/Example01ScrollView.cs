/*
 * Connects a FancyScrollView to its position controller. Awake subscribes to the controller's
 * position updates. UpdateData stores the new cells, tells the controller how many there are, and
 * then redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples
{
  public class Example01ScrollView : FancyScrollView<Example01CellDto>
  {
    [SerializeField] ScrollPositionController scrollPositionController;
    protected override void Awake ()
    {
      base.Awake ();
      scrollPositionController.OnUpdatePosition.AddListener (UpdatePosition);
    }

    public void UpdateData (List<Example01CellDto> data)
    {
      cellData = data;
      scrollPositionController.SetDataCount (cellData.Count);
      UpdateContents ();
    }
  }

}
