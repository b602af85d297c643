/*
 * Opens the menu for one club and spawns a selection button for each gig the gig setup handler
 * lists for it. Show records the club as the last one opened, opens the menu, then builds the
 * buttons. Each button gets the menu's shared red-shake script. A chosen gig loads its scene only
 * when the gig setup handler accepts it.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class ClubMenu : Menu<ClubMenu>
{
    [SerializeField]
    private GameObject _buttonPrefab;
    [SerializeField]
    private Transform _contentParent;
    [SerializeField]
    private RedShakeScript _smileysRedShakeScript;

    private void Start()
    {
        Singleton<TutorialChecker>.Instance.CheckTutorialStatusFor(Constants.TutorialStages.Club);
    }

    private void SetupButtons(int clubId)
    {
        foreach (var gigSetup in Singleton<GigSetupHandler>.Instance.GetGigsByClubId(clubId))
        {
            var buttonInstance = Instantiate(_buttonPrefab, _contentParent);
            buttonInstance.GetComponent<ClubGigSelectionButtonScript>().SetupButton(gigSetup, _smileysRedShakeScript);
        }
    }

    public void SelectGig(GigSetupSciptableObject gigSetup)
    {
        var gigExists = Singleton<GigSetupHandler>.Instance.SelectGig(gigSetup);

        // The club id is passed as the scene to load.
        if (gigExists)
            Singleton<SceneLoader>.Instance.LoadScene(gigSetup.ClubId);
    }

    public static void Show(Constants.Clubs club)
    {
        Singleton<TextDataUpdater>.Instance.SetLastOpenedClubId((int)club);
        Open();
        // Buttons are built after Open so that Instance refers to the opened menu.
        Instance.SetupButtons((int)club);
    }

    public static void Hide()
    {
        Close();
    }

}
