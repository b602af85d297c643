/*
 * Shows one gig choice on a club menu and gates it behind two locks: a star count earned in the
 * club, then an optional unlock timer. SetupButton fills the button from a gig setup asset and the
 * saved gig data, and must run before ButtonClicked, which reads that asset. While a timer runs,
 * Update polls the game data handler each frame, rewrites the countdown only when its text
 * changes, and hides the overlay once the gig is unlocked. A click selects the gig through
 * ClubMenu, starts the unlock timer, or shakes the shared smiley display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubGigSelectionButtonScript : MonoBehaviour
{
    #region button fields & functions
    private GigSetupSciptableObject _myGigSetup;
    [SerializeField] private SmileysHandler _smileysHandler;
    [SerializeField] private Text _rewardText;
    [SerializeField] private Image _myImage;
    [SerializeField] private Text _playerNameText;

    private GigData _myLoadedGigData;

    private RedShakeScript _smileysRedshake;
    [Header("Lock Overlay")]
    [SerializeField] private GameObject _lockOverlay;
    [SerializeField] private Text _starsNeededText;
    [Header("Timer Overlay")]
    [SerializeField] private GameObject _timerOverlay;
    [SerializeField] private Text _timerDialogText;

    /// <summary>
    /// Set when an unlock timer is running, either found running at setup or started by a click;
    /// while true, Update polls the countdown.
    /// </summary>
    private bool _timerStarted;

    /// <summary>
    /// Last countdown text written, so the Text is only reassigned when the shown minutes change.
    /// </summary>
    private string _tempTimerString = string.Empty;

    public void SetupButton(GigSetupSciptableObject gigSetup, RedShakeScript smileysRedshake)
    {
        _myGigSetup = gigSetup;
        _smileysRedshake = smileysRedshake;
        if (_myGigSetup.SelectionSprite != null)
        {
            _myImage.sprite = _myGigSetup.SelectionSprite;
        }

        // The reward shown is the cash for the highest star tier. With four star requirements this
        // reads CashFromStars[3], so StarRequirements must not be empty and CashFromStars needs at
        // least that many entries.
        _rewardText.text = _myGigSetup.CashFromStars[_myGigSetup.StarRequirements.Length - 1].ToString();

        // A positive FontSize turns on the player name drawn over the gig art; zero or less hides
        // the name.
        if (_myGigSetup.FontSize > 0)
        {
            _playerNameText.text = Singleton<GameDataHandler>.Instance.PlayerData.Name;
            _playerNameText.fontSize = _myGigSetup.FontSize;
            _playerNameText.color = _myGigSetup.FontColor;
        }
        else
        {
            _playerNameText.enabled = false; 
        }

        // SMILEYS
        _myLoadedGigData = Singleton<GameDataHandler>.Instance.GetSavedGigData(_myGigSetup);

        var amountOfStars = 0;
        // A gig with no saved data counts as zero stars.
        if(_myLoadedGigData != null) amountOfStars = _myLoadedGigData.Stars;
        _smileysHandler.SetupSmileys(amountOfStars, _myGigSetup.StarRequirements.Length - 1);
        
        // LOCK GIGS
        if (_myGigSetup.StarsToUnlock > Singleton<GameDataHandler>.Instance.GetOwnedStarsForClubId(_myGigSetup.ClubId))
        {
            // Star lock comes first: if the club's owned stars are below StarsToUnlock, the button
            // shows how many are needed, and no timer is considered.
            _lockOverlay.SetActive(true);
            _starsNeededText.text = "x " + _myGigSetup.StarsToUnlock;
        }
        else if (gigSetup.HoursToUnlock > 0)
        {
            // A timed lock applies only once the star requirement is met and HoursToUnlock is
            // positive.
            if (!Singleton<GameDataHandler>.Instance.QueryUnlocked(_myGigSetup))
            {
                _timerOverlay.SetActive(true);
                if (!Singleton<GameDataHandler>.Instance.QueryTimerStarted(_myGigSetup))
                {
                    _timerDialogText.text = "CLICK HERE TO START UNLOCKING!";
                }
                else
                {
                    // The timer is already running, so the countdown text is left for
                    // UpdateTimerText to fill on the next frame.
                    _timerStarted = true;
                }
            }
            else
            {
                _timerOverlay.SetActive(false);
            }
        }
        else
        {
            // Only the lock overlay is turned off here; the timer overlay keeps its prefab state.
            _lockOverlay.SetActive(false);
        }
    }

    private void Update()
    {
        UpdateTimerText();
    }

    private void UpdateTimerText()
    {
        if (!_timerStarted) return;

        var timePassed = Singleton<GameDataHandler>.Instance.GetTimerTimeSpan(_myGigSetup);

        if (Singleton<GameDataHandler>.Instance.QueryUnlocked(_myGigSetup))
        {
            UnlockTimedButton();
        }
        else
        {
            // Remaining time is the unlock duration minus the elapsed time, e.g. 2 hours with 30
            // minutes passed leaves 1 h 30 min.
            var outputString = SupportClass.GetTimeHoursMinutesAsString(new System.TimeSpan(_myGigSetup.HoursToUnlock, 0, 0) - timePassed);
            if (_tempTimerString == outputString) return;
            _tempTimerString = outputString;
            _timerDialogText.text = "TIME TO UNLOCK: " + outputString;
        }
    }

    private void UnlockTimedButton()
    {
        _timerStarted = false;
        _timerOverlay.SetActive(false);
    }

    public void ButtonClicked()
    {
        // Stars are checked again on click because a star-locked button stays clickable and
        // answers with a red shake instead.
        if (_myGigSetup.StarsToUnlock <= Singleton<GameDataHandler>.Instance.GetOwnedStarsForClubId(_myGigSetup.ClubId))
        {
            if (Singleton<GameDataHandler>.Instance.QueryUnlocked(_myGigSetup))
            {
                ClubMenu.Instance.SelectGig(_myGigSetup);
            }
            else
            {
                // Starting the timer also sets _timerStarted, so Update begins drawing the
                // countdown from the next frame.
                Singleton<GameDataHandler>.Instance.StartUnlockTimer(_myGigSetup);
                _timerStarted = true;
                _timerOverlay.SetActive(true);
            }
        }
        else
        {
            _smileysRedshake.RedShake();
        }
    }
    #endregion
}
