/*
 * Runs a timing test in which the player taps a vinyl four times in step with beats of the main
 * player's track. A start call first shows a prompt, then loads four beat sample positions from
 * the main Koreographer's first track and waits for a trigger beat count. Only after that does it
 * arm one side. TapOnVinyl then compares each tap against the next expected sample, and the
 * HitMissedChecker coroutine fails the run if a beat passes without a tap. Four hits sync the
 * tracks and set PlayersSynced. A miss clears all state and restarts arming on the side opposite
 * the main player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class TapToTempoHandler : Singleton<TapToTempoHandler> {
    [SerializeField]
    private bool _rightPlayerTapToTempoActivated;
    [SerializeField]
    private bool _leftPlayerTapToTempoActivated;
    /// <summary>
    /// While true, CheckForTapToTempoPrompt does nothing; PromptTimeOut clears it.
    /// </summary>
    private bool _promptTtt;
    /// <summary>
    /// Index into _hitSampleTimes of the next expected tap, from 0 to 4.
    /// </summary>
    private int _hitIndex;
    /// <summary>
    /// Player delay converted to samples, added to every expected hit position.
    /// </summary>
    private int _audioDelaySamples;
    private Coroutine _hitMissedChecker;

    public bool RightPlayerTapToTempoActivated {
        get { return _rightPlayerTapToTempoActivated; }
    }

    public bool LeftPlayerTapToTempoActivated {
        get { return _leftPlayerTapToTempoActivated; }
    }

    [Header("Tap-To-Tempo Variables")]
    [SerializeField]
    private string _tapToTempoFailedString = "Failed... \nPrepare to Try Again!";
    [SerializeField]
    private string _tapToTempoSuccessString = "Success!";
    [SerializeField]
    private string _tapToTempoPrepareString = "Prepare for Tap To Tempo!";

    [SerializeField]
    private string _tapToTempoNow = "NOW!";

    [SerializeField]
    private int _beatCountToPromptTtt = 4;
    [SerializeField]
    [Range(0, Constants.MaxPercentage)]
    private int _hitWindowPercentage = 30;
    /// <summary>
    /// Replaced in Start by CalculateHitWindow, so this value is only used before then.
    /// </summary>
    private int _hitWindow = 10000;

    /// <summary>
    /// Holds the four expected hit positions, in samples, filled by GetHitSampleTimes.
    /// </summary>
    private readonly List<int> _hitSampleTimes = new List<int>();

    private void Start() {
        CalculateHitWindow();
    }

    public void ActivateTapToTempoFromNextOne(Constants.LeftRight playerToActivate) {
        StartCoroutine(ActivateTapToTempoFromNextOneIEnum(playerToActivate));
    }

    private IEnumerator ActivateTapToTempoFromNextOneIEnum(Constants.LeftRight playerToActivate) {
        var beatCount = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();
        int startFrom;
        int activateFrom;
        // Below beat 7 the hits are events 8 to 11 and arming happens at beat 7. Otherwise the
        // hits are events 0 to 3 and arming waits for beat 15.
        if (beatCount < 7) {
            startFrom = 8;
            activateFrom = 7;
        }
        else {
            startFrom = 0;
            activateFrom = 15;
        }
        
        PromptForTapToTempoComing();
        Singleton<InfoWaveHandler>.Instance.ShowTapToTempoFromNextOne();
        GetHitSampleTimes(startFrom);
        
        // Polls once per frame; arming happens only on a frame where the count equals activateFrom
        // exactly.
        while (Singleton<GameController>.Instance.GetBeatCountFromActivePlayer() != activateFrom) {
            yield return null;
        }
        ActivateTapToTempo(playerToActivate);
    }
    
    public void ActivateTapToTempoFromMain(Constants.LeftRight playerToActivate) {
        StartCoroutine(ActivateTapToTempoFromMainIEnum(playerToActivate));
    }

    private IEnumerator ActivateTapToTempoFromMainIEnum(Constants.LeftRight playerToActivate) {
        // At or below _beatCountToPromptTtt the prompt is skipped here, because
        // CheckForTapToTempoPrompt can still raise it at that beat.
        if (Singleton<GameController>.Instance.GetBeatCountFromActivePlayer() > _beatCountToPromptTtt) {
            PromptForTapToTempoComing();
        }
        Singleton<InfoWaveHandler>.Instance.ShowTapToTempoFromMain();
        GetHitSampleTimes(8);
        
        while (true) {
            // Arms only at beat 7 while at least one player has reached the Main song state; until
            // then the coroutine yields each frame.
            if ((Singleton<GameController>.Instance.RightPlayerSongState == Constants.SongState.Main ||
                 Singleton<GameController>.Instance.LeftPlayerSongState == Constants.SongState.Main) &&
                Singleton<GameController>.Instance.GetBeatCountFromActivePlayer() == 7) {
                break;
            }
            yield return null;
        }
        ActivateTapToTempo(playerToActivate);
    }

    private void ActivateTapToTempo(Constants.LeftRight playerToActivate) {
        // Only one side can be armed at a time, so a second call while a run is active does
        // nothing.
        if ( _leftPlayerTapToTempoActivated || _rightPlayerTapToTempoActivated) {
            return;
        }

        _hitIndex = 0;
        switch (playerToActivate) {
            case Constants.LeftRight.Right:
                _rightPlayerTapToTempoActivated = true;
                Singleton<GameController>.Instance.RightVinylPlayer.ShowTapToTempoIndicators();
                break;
            case Constants.LeftRight.Left:
                _leftPlayerTapToTempoActivated = true;
                Singleton<GameController>.Instance.LeftVinylPlayer.ShowTapToTempoIndicators();
                break;
            default:
                throw new ArgumentOutOfRangeException("playerToActivate", playerToActivate, null);
        }
        
        // Any previous miss checker is stopped first, so that only one checker ever watches
        // _hitIndex.
        if (_hitMissedChecker != null) StopCoroutine(_hitMissedChecker);
        _hitMissedChecker = StartCoroutine(HitMissedChecker());
    }

    public void CheckForTapToTempoPrompt() {
        if (_promptTtt) {
            return;
        }

        if (_leftPlayerTapToTempoActivated || _rightPlayerTapToTempoActivated) {
            return;
        }
        
        switch (Singleton<GameController>.Instance.MainPlayer) {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                // Prompts when the main player's clip reaches the prompt beat (4 by default), the
                // players are not yet synced and the other player is still in its Intro.
                if (GameController.RightClipBeatCount() == _beatCountToPromptTtt && !Singleton<GameController>.Instance.PlayersSynced
                    && Singleton<GameController>.Instance.LeftPlayerSongState == Constants.SongState.Intro) {
                    PromptForTapToTempoComing();
                }
                break;
            case Constants.MainPlayer.Left:
                if (GameController.LeftClipBeatCount() == _beatCountToPromptTtt && !Singleton<GameController>.Instance.PlayersSynced
                    && Singleton<GameController>.Instance.RightPlayerSongState == Constants.SongState.Intro) {
                    PromptForTapToTempoComing();
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void PromptForTapToTempoComing() {
        _promptTtt = true;
        Singleton<GigUiHandler>.Instance.SetUpPromptText(_tapToTempoPrepareString);
        StartCoroutine(PromptTimeOut());
    }

    private IEnumerator PromptTimeOut() {
        int start;
        switch (Singleton<GameController>.Instance.MainPlayer) {
            case Constants.MainPlayer.Idle:
            case Constants.MainPlayer.Right:
                start = GameController.RightClipBeatCount();
                break;
            case Constants.MainPlayer.Left:
                start = GameController.LeftClipBeatCount();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var current = start;
        // Clears the prompt flag once the main player's clip beat count has advanced by two from
        // where it started. While the main player is Idle, the count is not re-read.
        while (current - start < 2) {
            switch (Singleton<GameController>.Instance.MainPlayer) {
                case Constants.MainPlayer.Idle:
                    break;
                case Constants.MainPlayer.Right:
                    current = GameController.RightClipBeatCount();
                    break;
                case Constants.MainPlayer.Left:
                    current = GameController.LeftClipBeatCount();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            yield return null;
        }        
        _promptTtt = false;
    }

    private void ShowTapIndicatorsFromNextOne() {
        Singleton<InfoWaveHandler>.Instance.ShowTapToTempoFromNextOne();
    }

    public void TapOnVinyl() {
        if (!_leftPlayerTapToTempoActivated && !_rightPlayerTapToTempoActivated) {
            return;
        }
        
        CheckHit();
    }

    private void TapToTempoSuccessful() {
        Singleton<GigUiHandler>.Instance.SetMiddlePromptText(_tapToTempoSuccessString);
        
        // The right side is checked first; ActivateTapToTempo keeps both flags from being set at
        // once.
        if (_rightPlayerTapToTempoActivated) {
            _rightPlayerTapToTempoActivated = false;
            Singleton<GameController>.Instance.RightVinylPlayer.HideTapToTempoIndicators();
        }
        else if (_leftPlayerTapToTempoActivated) {
            _leftPlayerTapToTempoActivated = false;
            Singleton<GameController>.Instance.LeftVinylPlayer.HideTapToTempoIndicators();
        }

        // Past beat 8, PlayAgain is set on both sides, but only while either song is in its Outro.
        // At beat 8 or earlier, the main side's wave position multiplier is set to 2 instead.
        if (Singleton<GameController>.Instance.GetBeatCountFromActivePlayer() > 8) {
            if (Singleton<GameController>.Instance.LeftPlayerSongState == Constants.SongState.Outro || Singleton<GameController>.Instance.RightPlayerSongState == Constants.SongState.Outro) {
                Singleton<MusicController>.Instance.PlayAgainRight = true;
                Singleton<MusicController>.Instance.PlayAgainLeft = true;
            }
        }
        else {
            switch (Singleton<GameController>.Instance.MainPlayer) {
                case Constants.MainPlayer.Idle:
                    break;
                case Constants.MainPlayer.Right:
                    Singleton<WaveformHandler>.Instance.WavePosMultiplierRight = 2f;
                    break;
                case Constants.MainPlayer.Left:
                    Singleton<WaveformHandler>.Instance.WavePosMultiplierLeft = 2f;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        Singleton<MusicController>.Instance.SynchronizeTracks();
        Singleton<InfoWaveHandler>.Instance.ShowCrossFaderIconOnNextOne();
        // Setting this blocks later prompts from CheckForTapToTempoPrompt.
        Singleton<GameController>.Instance.PlayersSynced = true;

        if (Singleton<GameController>.Instance.TutorialMode) {
            Menu<TutorialMenu>.Instance.TapToTempoSuccess();
        }
        
        Singleton<AnalyticsHandler>.Instance.TapToTempoSuccess();
    }

    private void GetHitSampleTimes(int from) {
        var koreographer = Singleton<GameController>.Instance.GetMainPlayerKoreographer();
        if (koreographer == null) {
            return;
        }

        // Clears any earlier run, so exactly four entries exist after the loop. Events from index
        // `from` to `from + 3` must exist in the track.
        if (_hitSampleTimes.Count > 0) {
            _hitSampleTimes.Clear();
        }
        
        var koEvents = koreographer.GetKoreographyAtIndex(0).GetTrackAtIndex(0).GetAllEvents();
        for (var i = from; i < from + 4; i++) {
            _hitSampleTimes.Add(koEvents[i].StartSample);
        }

        _audioDelaySamples = GetAudioDelayInSamples(koreographer);
    }

    private void CheckHit() {
        var koreographer = Singleton<GameController>.Instance.GetMainPlayerKoreographer();
        if (koreographer == null) {
            return;
        }

        var currentSampleTime = koreographer.GetMusicSampleTime();
        // A tap counts if it lands within _hitWindow samples either side of the delayed beat.
        // Example: beat 100000, delay 1000, window 6000 and tap 106500 give |101000 - 106500| =
        // 5500, a hit.
        var isInWindow = Mathf.Abs(_hitSampleTimes[_hitIndex] + _audioDelaySamples - currentSampleTime) <= _hitWindow;

        if (isInWindow) {
            HitSuccess();
        }
        else {
            TapToTempoFailed();
        }
    }

    private void HitSuccess() {
        Singleton<InfoWaveHandler>.Instance.HitSuccessful(_hitIndex);
        _hitIndex++;
        switch (Singleton<GameController>.Instance.MainPlayer) {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                // The click animation plays on the vinyl that is not the main player.
                Singleton<GameController>.Instance.LeftVinylPlayer.PlayClickAnimation();
                break;
            case Constants.MainPlayer.Left:
                Singleton<GameController>.Instance.RightVinylPlayer.PlayClickAnimation();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The fourth hit completes the run. Before that, the middle prompt shows the hit count so
        // far (1, 2, 3).
        if (_hitIndex >= 4) {
            TapToTempoSuccessful();
        }
        else {
            Singleton<GigUiHandler>.Instance.SetMiddlePromptText(_hitIndex.ToString());
        }
    }

    private void TapToTempoFailed() {
        // Both flags are cleared before re-arming, because ActivateTapToTempo returns early while
        // either flag is set.
        _leftPlayerTapToTempoActivated = false;
        _rightPlayerTapToTempoActivated = false;
        Singleton<GigUiHandler>.Instance.SetMiddlePromptText(_tapToTempoFailedString);
        Singleton<InfoWaveHandler>.Instance.TapToTempoFailed();
        _hitIndex = 0;
        
        Constants.LeftRight playerToActivate;
        switch (Singleton<GameController>.Instance.MainPlayer) {
            case Constants.MainPlayer.Idle:
            case Constants.MainPlayer.Right:
                // An Idle main player is treated like Right, so the left side is re-armed.
                playerToActivate = Constants.LeftRight.Left;
                break;
            case Constants.MainPlayer.Left:
                playerToActivate = Constants.LeftRight.Right;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (Singleton<GameController>.Instance.TutorialMode) {
            Menu<TutorialMenu>.Instance.TapToTempoFailed();
        }
        
        Singleton<AnalyticsHandler>.Instance.TapToTempoFailed();
        
        ActivateTapToTempoFromNextOne(playerToActivate);
    }

    private IEnumerator HitMissedChecker() {
        var mainKoreographer = Singleton<GameController>.Instance.GetMainPlayerKoreographer();
        if (mainKoreographer == null) {
            yield break;
        }
        
        // The start sample of the track's second event is the upper bound of the miss check,
        // measured from each delayed beat.
        var sampleDelta = mainKoreographer.GetKoreographyAtIndex(0).GetTrackAtIndex(0).GetAllEvents()[1].StartSample;

        while (true) {
            // Stops once all four hits are taken; HitSuccess advances _hitIndex past the last
            // entry.
            if (_hitIndex >= _hitSampleTimes.Count) {
                break;
            }

            var currentSample = mainKoreographer.GetMusicSampleTime();
            // A miss is reported only between the end of the hit window and that bound. Earlier, a
            // tap can still succeed; later, the check no longer fires.
            if (currentSample > (_hitSampleTimes[_hitIndex] + _audioDelaySamples + _hitWindow) && currentSample < (_hitSampleTimes[_hitIndex] + _audioDelaySamples + sampleDelta)) {
                TapToTempoFailed();
                break;
            }
            
            yield return null;
        }
    }

    private static int GetAudioDelayInSamples(Koreographer koreographer) {
        // Scales the delay by music sample length over record length. Example: 4410000 samples, a
        // length of 100 and a delay of 0.2 give 8820 samples.
        var floatDelay = koreographer.GetMusicSampleLength() *
                         (Singleton<MusicController>.Instance.PlayerDelaySeconds /
                          Singleton<RecordBank>.Instance.GetRecordLength());
        return Mathf.RoundToInt(floatDelay);
    }

    private void CalculateHitWindow() {
        // Example: 30 percent of a record delta of 22050 gives a window of 6615 samples.
        _hitWindow = Mathf.RoundToInt(_hitWindowPercentage / 100f * Singleton<RecordBank>.Instance.GetRecordDelta());
    }

    public void SetHitWindowPercentage(int percentage) {
        // Out-of-range input is clamped to 0 through MaxPercentage, and the window is recomputed
        // at once.
        _hitWindowPercentage = Mathf.Clamp(percentage, 0, Constants.MaxPercentage);
        CalculateHitWindow();
    }
}
