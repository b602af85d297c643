/*
 * Scrolls a strip of InfoWave rows each frame to follow the active player's waveform position, and
 * places tap-to-tempo and cross-fader hint icons on chosen beats of the upcoming waves. The
 * _infoWaves array follows child order: ArrangeWaves moves the first wave to the end and reloads
 * the array, so indices 1 and 2 then point to the next waves. Whenever that order changes the
 * layout group is enabled for one frame to lay the rows out, then disabled so the manual scrolling
 * is not overridden. Tap-to-tempo beats are kept so single hits hide them and a failure tints them
 * all red.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoWaveHandler : Singleton<InfoWaveHandler>
{
    private RectTransform _myRectTransform;
    [SerializeField] private InfoWave[] _infoWaves;
    private float _lineLength;
    [SerializeField] private Sprite[] _tapToTempoSprites;
    private LayoutGroup _myLayoutGroup;
    [SerializeField] private Sprite[] _crossFaderSpritesFromRight;
    [SerializeField] private Sprite[] _crossFaderSpritesFromLeft;
    private float _wavePosPercentage;
    /// <summary>
    /// Last position applied; compared against the new one to skip tiny movements.
    /// </summary>
    private float _waveTempPercentage;

    /// <summary>
    /// Number of beats shown for a tap-to-tempo hint; HitSuccessful indices are expected to stay
    /// below it.
    /// </summary>
    private int _tapToTempoDoneTimes = 4;
    private List<InfoBeatScript> _tapToTempoInfobeats = new List<InfoBeatScript>();
    
    private void Start()
    {
        _myRectTransform = GetComponent<RectTransform>();
        _myLayoutGroup = GetComponent<LayoutGroup>();
        GetInfoWaves();
        StartCoroutine(LayoutGroupToggler());
        StartCoroutine(MoveInfoWaveCoroutine());
    }

    private void GetInfoWaves()
    {
        _infoWaves = GetComponentsInChildren<InfoWave>();
        // The last wave's minimum layout width is taken as one wave's length for the scroll math.
        _lineLength = _infoWaves[_infoWaves.Length-1].GetComponent<LayoutElement>().minWidth;
    }
    
    private IEnumerator MoveInfoWaveCoroutine()
    {
        while (true)
        {
            MoveInfoWave();
            yield return null;
        }
    }
    
    private void MoveInfoWave()
    {
        switch (GameController.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                return;
            case Constants.MainPlayer.Right:
                _wavePosPercentage = WaveformHandler.Instance.RightWavePosPercentage;
                break;
            case Constants.MainPlayer.Left:
                _wavePosPercentage = WaveformHandler.Instance.LeftWavePosPercentage;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Changes below the waveform threshold are ignored, so the strip is only moved on
        // noticeable progress.
        if (Mathf.Abs(_wavePosPercentage - _waveTempPercentage) < WaveformHandler.PercentageThreshold) { return; }
        _waveTempPercentage = _wavePosPercentage;

        // One wave length plus the played fraction of another; with length 1000 and 0.3 played the
        // strip moves to -1300 plus the delay adjustment.
        var moveDistance = _lineLength + (_lineLength * _wavePosPercentage);

        _myRectTransform.anchoredPosition = new Vector2(-moveDistance + WaveformHandler.Instance.DelayAdjustment, 0);
    }

    public void ArrangeWaves(Constants.LeftRight playerSide)
    {
        switch (playerSide)
        {
            case Constants.LeftRight.Right:
                // Only the main player's side rearranges the waves; calls for the other side do
                // nothing.
                if (GameController.Instance.MainPlayer != Constants.MainPlayer.Right) { return; }
                break;
            case Constants.LeftRight.Left:
                if (GameController.Instance.MainPlayer != Constants.MainPlayer.Left) { return; }
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(playerSide), playerSide, null);
        }
        
        // The departing wave's indicators are hidden before it is moved to the end, so it returns
        // empty.
        _infoWaves[0].HideIndicators();
        _infoWaves[0].transform.SetAsLastSibling();
        _infoWaves = GetComponentsInChildren<InfoWave>();
        StartCoroutine(LayoutGroupToggler());
    }

    private IEnumerator LayoutGroupToggler()
    {
        _myLayoutGroup.enabled = true;
        yield return new WaitForEndOfFrame();
        _myLayoutGroup.enabled = false;
    }

    public void ShowTapToTempoFromNextOne()
    {
        var beatCount = GameController.Instance.GetBeatCountFromActivePlayer();

        int infoWaveIndex;
        var goToNextInfoWave = false;

        // Below 7 beats the four hints start at beat 8 of the next wave; otherwise at beat 0 of
        // the wave after it, e.g. beat count 3 shows beats 8 to 11 on wave 1.
        if (beatCount < 7)
        {
            infoWaveIndex = 8;
        }
        else
        {
            infoWaveIndex = 0;
            goToNextInfoWave = true;
        }

        var waveScript = goToNextInfoWave ? _infoWaves[2] : _infoWaves[1];

        _tapToTempoInfobeats = waveScript.ShowInfoFrom(infoWaveIndex, _tapToTempoDoneTimes, _tapToTempoSprites);
    }

    public void ShowTapToTempoFromMain()
    {
        // Intro variant: four hints from beat 8 of the last wave in the strip.
        _tapToTempoInfobeats =_infoWaves[_infoWaves.Length-1].ShowInfoFrom(8, _tapToTempoDoneTimes, _tapToTempoSprites);
    }

    public void HitSuccessful(int index)
    {
        // The index refers to the list from the most recent tap-to-tempo Show.
        _tapToTempoInfobeats[index].Hide();
    }

    public void TapToTempoFailed()
    {
        foreach (var beat in _tapToTempoInfobeats)
        {
            beat.Fail();
        }
    }

    public void ShowCrossFaderIconOnNextOne()
    {

        int infoWaveIndex;
        var goToNextInfoWave = false;

        var beatCount = GameController.Instance.GetBeatCountFromActivePlayer();
        // Beat count picks the icon spot: under 5 gives beat 8 and under 9 beat 12 on wave 1;
        // under 13 gives beat 0 and otherwise beat 4 on wave 2, e.g. 10 gives wave 2 beat 0.
        if (beatCount < 5)
        {
            infoWaveIndex = 8;
        }
        else if (beatCount < 9)
        {
            infoWaveIndex = 12;
        }
        else if (beatCount < 13)
        {
            infoWaveIndex = 0;
            goToNextInfoWave = true;
        }
        else
        {
            infoWaveIndex = 4;
            goToNextInfoWave = true;
        }

        var waveScript = goToNextInfoWave ? _infoWaves[2] : _infoWaves[1];

        switch (GameController.Instance.MainPlayer)
        {
            // With no main player no icon is shown.
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                waveScript.ShowInfoFrom(infoWaveIndex, 1, _crossFaderSpritesFromRight);
                break;
            case Constants.MainPlayer.Left:
                waveScript.ShowInfoFrom(infoWaveIndex, 1, _crossFaderSpritesFromLeft);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void ShowCrossFaderIconOnIntro()
    {
        switch (GameController.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                // The intro uses the sprite set of the opposite side: a right main player gets the
                // from-left sprites.
                _infoWaves[_infoWaves.Length - 1].ShowInfoFrom(0, 1, _crossFaderSpritesFromLeft);
                break;
            case Constants.MainPlayer.Left:
                _infoWaves[_infoWaves.Length - 1].ShowInfoFrom(0, 1, _crossFaderSpritesFromRight);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
