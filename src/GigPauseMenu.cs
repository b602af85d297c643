/*
 * Handles the pause menu's continue and quit buttons. Quitting first shows a confirmation dialog
 * listing the zero-star fame and cash results.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GigPauseMenu : SimpleMenu<GigPauseMenu>
{
    [SerializeField] private GameObject _confirmationDialog;
    [SerializeField] private Text _conseText;

    private void Start()
    {
        _confirmationDialog.SetActive(false);
    }

    public void ContinueButtonClicked()
    {
        Hide();
        Singleton<GameController>.Instance.PauseContinueButtonClicked();
    }

    public void QuitGigButtonClicked()
    {
        OpenConfirmationDialog();
    }

    public void DialogNoButtonClicked()
    {
        _confirmationDialog.SetActive(false);
    }

    public void DialogYesButtonClicked()
    {
        Singleton<GameController>.Instance.ExitGig();
    }

    private void OpenConfirmationDialog()
    {
        // "+#;-#;+0" shows zero with a plus sign, so a zero change reads "+0".
        _conseText.text = "Consequenses:\nFame: " + Singleton<GigInitials>.Instance.GigSetup.FameFromStars[0].ToString("+#;-#;+0") + "\nCash: " + Singleton<GigInitials>.Instance.GigSetup.CashFromStars[0].ToString("+#;-#;+0");
        _confirmationDialog.SetActive(true);
    }
}
