/*
 * Runs the end-of-gig results screen. PresentGigStats fills in all the texts and then starts a
 * coroutine. The coroutine fades the panel in, pauses the music, and reveals each field after a
 * realtime delay. Continue works in two stages: during the sequence it removes the remaining
 * delays, and after the sequence it loads the main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GigEndingMenu : SimpleMenu<GigEndingMenu>
{
    [SerializeField] private CanvasGroup _canvasGroup;

    [SerializeField] private float _secondsBetweenPresentedFields = 0.5f;

    [Header("Gig Stats Fields")]
    [SerializeField] private Text _pointsText;
    [SerializeField] private GameObject _smileysParent;
    [SerializeField] private SmileysHandler _smileysHandler;
    [SerializeField] private Text _smileysText;
    [SerializeField] private Text _totalText;
    [SerializeField] private Text _fameText;

    [SerializeField] private GameObject _managerParent;
    [SerializeField] private GameObject _bubbleParent;
    [SerializeField] private Text _speechText;
    [SerializeField] private string[] _managerSpeeches;

    private bool _sequenceRunning;

    /// <summary>
    /// Setting the delay to zero affects only waits created after this point. Each reveal step
    /// builds its wait from the current value, so the remaining fields appear almost at once.
    /// </summary>
    public void ContinueClicked()
    {
        if(_sequenceRunning)
        {
            _secondsBetweenPresentedFields = 0f;
        }
        else
        {
            Singleton<SceneLoader>.Instance.LoadScene(Constants.SceneIndexes.MainMenu);
        }
    }

    public void PresentGigStats(GigData gigData, int cashFromScore, int cashFromStars, int fame)
    {
        // The "+#;-#;0" format puts a sign on nonzero values and shows zero bare. For example, 50
        // shows as "+50", -20 as "-20", and 0 as "0".
        _pointsText.text = gigData.Score + " Score " + cashFromScore.ToString("+#;-#;0") + "$";
        _smileysHandler.SetupSmileys(gigData.Stars, 5);
        _smileysText.text = cashFromStars.ToString("+#;-#;0") + "$";
        _totalText.text = "TOTAL " + (cashFromScore + cashFromStars) + "$";
        _fameText.text = fame.ToString("+#;-#;0") + " FAME points";

        // Clamping keeps the index inside the speech array. For example, 5 stars with 4 speeches
        // selects the last speech.
        _speechText.text = _managerSpeeches[Mathf.Clamp(gigData.Stars, 0, _managerSpeeches.Length - 1)];

        _sequenceRunning = true;
        StartCoroutine(StatsSequence());
    }

    private IEnumerator StatsSequence()
    {
        _canvasGroup.alpha = 0;
        var timer = 0f;
        while (_canvasGroup.alpha < 1)
        {
            // Dividing by the fade duration makes alpha reach 1 after that many seconds of game
            // time.
            timer += Time.deltaTime / Constants.GigEndFadeSeconds;
            _canvasGroup.alpha = Mathf.Lerp(0, 1, timer);
            yield return null;
        }

        Singleton<MusicController>.Instance.PauseMusic();

        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);
        _pointsText.enabled = true;

        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);
        _smileysParent.SetActive(true);

        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);
        _totalText.enabled = true;

        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);
        _fameText.enabled = true;

        // The manager's speech bubble is shown only for gigs with a LevelId above zero.
        if (Singleton<GigInitials>.Instance.GigSetup.LevelId > 0)
        {
            yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);
            _bubbleParent.SetActive(true);
        }

        _sequenceRunning = false;
    }

    /// <summary>
    /// Overridden to do nothing, so the back button cannot leave the results screen.
    /// </summary>
    public override void OnBackPressed()
    {
        return;
    }
}
