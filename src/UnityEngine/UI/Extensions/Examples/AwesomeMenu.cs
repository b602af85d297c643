/*
 * Opens the menu, tints its background by awesomeness and writes the value into the title as a
 * percentage; Hide closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Examples
{
  public class AwesomeMenu : Menu<AwesomeMenu>
  {
    public Image Background;
    public Text Title;

    public static void Show (float awesomeness)
    {
      AwesomeMenu.Open ();

      // Each channel of the base color is scaled and truncated to a byte, so 0.5 gives (64, 98,
      // 17).
      AwesomeMenu.Instance.Background.color = new Color32 ((byte)(129 * awesomeness), (byte)(197 * awesomeness), (byte)(34 * awesomeness), 255);

      AwesomeMenu.Instance.Title.text = string.Format ("This menu is {0:P} awesome", awesomeness);
    }

    public static void Hide ()
    {
      AwesomeMenu.Close ();
    }
  }
}
