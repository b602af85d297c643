/*
 * Pushes gig HUD strings (timer, score, multiplier and two prompts) into UI Text fields. Each
 * setter remembers the last string it was given and skips the assignment when the same string
 * arrives again. The two prompt setters also fire their animator's show trigger on every call
 * while that animator is active and enabled, even when the text itself is unchanged. The pause
 * button hands off to GigUiMenu, and the penalty effect is started and stopped on a
 * RedShakeScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class GigUiHandler : Singleton<GigUiHandler>
{
    [SerializeField] private Text _gigTimeText;
    [SerializeField] private Text _gigScoreText;
    [SerializeField] private Text _upPromptText;
    [SerializeField] private Text _middlePromptText;
    [SerializeField] private Animator _upPromptAnimator;
    [SerializeField] private Animator _middlePromptAnimator;
    [SerializeField] private Text _scoreMultiplierText;
    [SerializeField] private RedShakeScript _scoringRedShake;

    /// <summary>
    /// Last string handed to each setter; every setter compares against its own cache before
    /// touching the Text.
    /// </summary>
    private string _tempUpPromptText = string.Empty;
    private string _tempMiddlePromptText = string.Empty;
    private string _tempTimerString = string.Empty;
    private string _tempScoreString = string.Empty;
    private string _tempMultiplierString = string.Empty;

    public void SetGigTimeText(string formattedString)
    {
        // The cache is updated even when the Text reference is null, so a later identical call is
        // still skipped.
        if (_tempTimerString == formattedString)
        {
            return;
        }

        _tempTimerString = formattedString;

        if (_gigTimeText != null)
        {
            _gigTimeText.text = formattedString;
        }
    }

    public void SetMiddlePromptText(string stringToShow)
    {
        // An inactive animator aborts the whole call before the cache is touched, so the same
        // string is applied on the next call once the animator is active.
        if (!_middlePromptAnimator.isActiveAndEnabled)
        {
            return;
        }
        
        if (_middlePromptAnimator != null)
        {
            // Fires before the duplicate check, so repeating the current prompt replays the show
            // animation without rewriting the text.
            _middlePromptAnimator.SetTrigger(Constants.UiMiddleTextAnimatorShow);
        }
        
        if (stringToShow == _tempMiddlePromptText)
        {
            return;
        }
        
        if (_middlePromptText != null)
        {
            _middlePromptText.text = stringToShow;
        }

        _tempMiddlePromptText = stringToShow;
    }

    public void SetUpPromptText(string stringToShow)
    {
        if (!_upPromptAnimator.isActiveAndEnabled)
        {
            return;
        }
        
        if (_upPromptAnimator != null)
        {
            // Same pattern as the middle prompt: trigger on every accepted call, text only when it
            // changed.
            _upPromptAnimator.SetTrigger("Show");
        }

        if (stringToShow == _tempUpPromptText)
        {
            return;
        }

        if (_upPromptText != null)
        {
            _upPromptText.text = stringToShow;
        }

        _tempUpPromptText = stringToShow;
    }

    public void ClickOnPauseButton()
    {
        // Routes through GigUiMenu so the button and a back press take the same pause path.
        GigUiMenu.Instance.PauseClicked();
    }

    public void SetScoreText(string scoreString)
    {
        if (_tempScoreString == scoreString)
        {
            return;
        }

        _tempScoreString = scoreString;

        if (_gigScoreText != null)
        {
            _gigScoreText.text = scoreString;
        }
    }

    public void SetScoreMultiplier(string multiplierString)
    {
        if (multiplierString == _tempMultiplierString)
        {
            return;
        }

        _tempMultiplierString = multiplierString;

        if (_scoreMultiplierText != null)
        {
            _scoreMultiplierText.text = multiplierString;
        }
    }

    public void PlayScoringPenaltyAnimation()
    {
        // Runs until StopScoringPenaltyAnimation is called; the two methods are meant to be
        // paired.
        _scoringRedShake.RedShakeUntilStopped();
    }

    public void StopScoringPenaltyAnimation()
    {
        _scoringRedShake.StopRedShake();
    }
}
