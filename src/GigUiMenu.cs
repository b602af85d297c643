/*
 * Gig menu whose pause button and back press both pause the game controller, then open the pause
 * menu.
 */
using UnityEngine.UI.Extensions;

public class GigUiMenu : SimpleMenu<GigUiMenu>
{
    public void PauseClicked()
    {
        GameController.Instance.PauseButtonClicked();
        GigPauseMenu.Show();
    }

    public override void OnBackPressed()
    {
        PauseClicked();
    }
}
