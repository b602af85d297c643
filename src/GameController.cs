using System;
using System.Collections;
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// Handles whole game state and tracking and affecting sub systems. 
/// </summary>
public class GameController : Singleton<GameController>
{
    #region Variables

    /// <summary>
    /// Left and right vinyl player handlers.
    /// </summary>
    [Header("GameObjects")] 
    public VinylPlayerHandler RightVinylPlayer, LeftVinylPlayer;
    
    /// <summary>
    /// These are accessed by several gig systems to get info and define what the gigs is about at the moment.
    /// </summary>
    [Header("Gameplay Variables")]
    #region Accessible Attributes

    /// <summary>
    /// Which side is the main player.
    /// </summary>
    [SerializeField] private Constants.MainPlayer _mainPlayer;
    public Constants.MainPlayer MainPlayer
    {
        get => _mainPlayer;
        private set
        {
            _mainPlayer = value;
            
            // Inform others
            switch (value)
            {
                case Constants.MainPlayer.Idle:
                    break;
                case Constants.MainPlayer.Right:
                    Singleton<DancingBarHandler>.Instance.UpdateBeatListening(Singleton<MusicController>.Instance.RightKoreographer);
                    break;
                case Constants.MainPlayer.Left:
                    Singleton<DancingBarHandler>.Instance.UpdateBeatListening(Singleton<MusicController>.Instance.LeftKoreographer);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }
    }


    /// <summary>
    /// Song state of the right player.
    /// </summary>
    [SerializeField] private Constants.SongState _rightPlayersSongState;
    public Constants.SongState RightPlayerSongState
    {
        get => _rightPlayersSongState;
        private set => _rightPlayersSongState = value;
    }

    /// <summary>
    /// Song state of the left player.
    /// </summary>
    [SerializeField] private Constants.SongState _leftPlayersSongState;
    public Constants.SongState LeftPlayerSongState
    {
        get => _leftPlayersSongState;
        private set => _leftPlayersSongState = value;
    }


    /// <summary>
    /// Both players are on the intro.
    /// </summary>
    [SerializeField] private bool _playersSynced;
    public bool PlayersSynced
    {
        get => _playersSynced;
        set => _playersSynced = value;
    }

    /// <summary>
    /// Have the "Music Bumpin Party' returned after a cross.
    /// </summary>
    public bool DancersAffected;
    
    /// <summary>
    /// Where is the cross fader right now.
    /// </summary>
    [SerializeField] private Constants.CrossFaderState _crossFaderState;
    public Constants.CrossFaderState CrossFaderState
    {
        get => _crossFaderState;
        private set => _crossFaderState = value;
    }

    /// <summary>
    /// Last side the cross fader was on.
    /// </summary>
    private Constants.CrossFaderState _lastCrossSide;


    #endregion

    #region Non-Accessible Attributes

    /// <summary>
    /// Game countdown in timespan.
    /// </summary>
    private TimeSpan _gigDurationTimeSpan;
    private TimeSpan _gigCurrentDuration;

    /// <summary>
    /// Game paused or not.
    /// </summary>
    [SerializeField] private bool _gamePaused;
    public bool GamePaused
    {
        get => _gamePaused;
        private set => _gamePaused = value;
    }

    /// <summary>
    /// Returns the right/main side music clip beat count.
    /// </summary>
    /// <returns></returns>
    public static int RightClipBeatCount()
    {
        var koreo = Singleton<MusicController>.Instance.RightKoreographer.GetKoreographyAtIndex(0);
        
        // Get exact audio clip beat count.
        return
            (int) koreo.GetBeatTimeFromSampleTime(
                koreo.GetLatestSampleTime());
    }
    
    /// <summary>
    /// Returns the left/off side music clip beat count.
    /// </summary>
    /// <returns></returns>
    public static int LeftClipBeatCount()
    {
        var koreo =
            Singleton<MusicController>.Instance.LeftKoreographer
                .GetKoreographyAtIndex(0);
        
        // Get exact audio clip beat count.
        return
            (int) koreo.GetBeatTimeFromSampleTime(
                koreo.GetLatestSampleTime());
    }

    private bool _gigEnded;
    public bool GigEnded => _gigEnded;

    private bool _tutorialMode;
    public bool TutorialMode => _tutorialMode;

    #endregion

    #endregion


    #region Gig Lifecycle

    private const float CrossFaderGodhandWaitTime = 2f;
    private bool _godhandActive;
    
    /// <summary>
    /// Setup the game.
    /// </summary>
    private void Start()
    {
        Singleton<GigInitials>.Instance.LoadGigSetup();
        
        CalculateStartValues();
        SpawnRecords();
        Singleton<DancerController>.Instance.SpawnDancers();
        Singleton<LoadingUiHandler>.Instance.Hide();

        CheckForTutorialGig();
    }

    /// <summary>
    /// Register koreo events.
    /// </summary>
    private void OnEnable()
    {
        RegisterKoreographyEvents();
    }


    /// <summary>
    /// Unregister koreo events.
    /// </summary>
    private void OnDisable()
    {
        UnregisterKoreographyEvents();
    }


    /// <summary>
    /// When game exited without completing.
    /// </summary>
    private void OnDestroy()
    {
        if(!_gigEnded)
            Singleton<AnalyticsHandler>.Instance.PrematureGigExit(Singleton<GigInitials>.Instance.GigSetup);
    }


    /// <summary>
    /// Some values that will be necessary at the start of the Game.
    /// </summary>
    private void CalculateStartValues()
    {
        _gigDurationTimeSpan = TimeSpan.FromSeconds(Singleton<GigInitials>.Instance.GigSetup.GigTime);        
    }


    /// <summary>
    /// Checks for current gig setup to see if it should be launched by the tutorial controller.
    /// </summary>
    private void CheckForTutorialGig()
    {
        if (Singleton<GigInitials>.Instance.GigSetup !=
            Singleton<GigSetupHandler>.Instance.TutorialGigSetup)
            return;
        
        // Flag tutorial mode (less interruption)
        _tutorialMode = true;

        TutorialMenu.Show(Constants.TutorialStages.Gig);
    }


    #endregion


    #region Updates

    /// <summary>
    /// Check inputs and run updates.
    /// </summary>
    private void Update()
    {
        // Check inputs
        CheckInputs();
        
        // Song states updates
        if (LeftPlayerSongState == Constants.SongState.Intro || RightPlayerSongState == Constants.SongState.Intro)
            IntroPartUpdate();
        else if (LeftPlayerSongState == Constants.SongState.Main || RightPlayerSongState == Constants.SongState.Main)
            MainPartUpdate();
        else if (LeftPlayerSongState == Constants.SongState.Outro || RightPlayerSongState == Constants.SongState.Outro)
            OutroPartUpdate();

    }

    /// <summary>
    /// Update when intro is running.
    /// </summary>
    private void IntroPartUpdate()
    {
        // Check for tap to tempo
        Singleton<TapToTempoHandler>.Instance.CheckForTapToTempoPrompt();
    }


    /// <summary>
    /// Update when main is running.
    /// </summary>
    private void MainPartUpdate()
    {
        // Check for tap to tempo
        Singleton<TapToTempoHandler>.Instance.CheckForTapToTempoPrompt();
    }
    

    /// <summary>
    /// Update when outro is running.
    /// </summary>
    private void OutroPartUpdate()
    {
        // Check for tap to tempo
        Singleton<TapToTempoHandler>.Instance.CheckForTapToTempoPrompt();
    }

    /// <summary>
    /// Check some inputs.
    /// </summary>
    private void CheckInputs()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
        }
    }


    /// <summary>
    /// Check for a vinyl dragged to our players.
    /// </summary>
    /// <param name="recordData"></param>
    /// <returns></returns>
    public bool CheckVinylDraggedOnPlayer(Constants.UpgradeableRecord recordData)
    {
        bool dragSuccessful = LeftVinylPlayer.MouseOverMe || RightVinylPlayer.MouseOverMe;

        if (!dragSuccessful)
            return false;

        // Set which player we're talking about.
        if (LeftVinylPlayer.MouseOverMe)
        {
            dragSuccessful = StartLeftPlayer(recordData);
        }
        else if(RightVinylPlayer.MouseOverMe)
        {
            dragSuccessful = StartRightPlayer(recordData);
        }
            
        return dragSuccessful;
    }


    /// <summary>
    /// Start for right player.
    /// </summary>
    /// <param name="recordData"></param>
    private bool StartRightPlayer(Constants.UpgradeableRecord recordData)
    {
        // Player is playing
        if (RightPlayerSongState != Constants.SongState.Empty)
            return false;
        
        // Check for tutorial
        if (_tutorialMode)
        {
            bool dontStart = TutorialMenu.Instance.PlayerStarted(recordData);
            if (dontStart)
                return false;
        }

        // Animation
        RightVinylPlayer.StartPlayAnimation(recordData);

        // Play track
        PlaySelectedTrack(recordData, Constants.LeftRight.Right);

        // Handle main player
        HandleMainPlayer(Constants.LeftRight.Right);

        switch (LeftPlayerSongState)
        {
            case Constants.SongState.Main:
            case Constants.SongState.Outro:
                // Tap to tempo can activate directly, prompt can appear immediately.
                Singleton<TapToTempoHandler>.Instance.ActivateTapToTempoFromNextOne(Constants.LeftRight.Right);
                Singleton<TapToTempoHandler>.Instance.PromptForTapToTempoComing();
                break;
            case Constants.SongState.Intro:
                Singleton<TapToTempoHandler>.Instance.ActivateTapToTempoFromMain(Constants.LeftRight.Right);
                break;
            case Constants.SongState.Empty:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Record analytics
        Singleton<AnalyticsHandler>.Instance.RecordLoadedToPlayer();
        
        // Check for special case when the intro on off-side is still running
        CheckForCrossInMiddle();
        
        return true;

    }

    /// <summary>
    /// Start for left player.
    /// </summary>
    /// <param name="recordData"></param>
    private bool StartLeftPlayer(Constants.UpgradeableRecord recordData)
    {
        // Player is playing
        if (LeftPlayerSongState != Constants.SongState.Empty)
            return false;
        
        // Check for tutorial
        if (_tutorialMode)
        {
            bool dontStart = TutorialMenu.Instance.PlayerStarted(recordData);
            if (dontStart)
                return false;
        }

        // Animation
        LeftVinylPlayer.StartPlayAnimation(recordData);

        // Play track
        PlaySelectedTrack(recordData, Constants.LeftRight.Left);

        // Handle main player
        HandleMainPlayer(Constants.LeftRight.Left);

        switch (RightPlayerSongState)
        {
            case Constants.SongState.Main:
            case Constants.SongState.Outro:
                // Tap to tempo can activate directly, prompt can appear immediately.
                Singleton<TapToTempoHandler>.Instance.ActivateTapToTempoFromNextOne(Constants.LeftRight.Left);
                Singleton<TapToTempoHandler>.Instance.PromptForTapToTempoComing();
                break;
            case Constants.SongState.Intro:
                Singleton<TapToTempoHandler>.Instance.ActivateTapToTempoFromMain(Constants.LeftRight.Left);
                break;
            case Constants.SongState.Empty:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Record analytics
        Singleton<AnalyticsHandler>.Instance.RecordLoadedToPlayer();
        
        // Check for special case when the intro on off-side is still running
        CheckForCrossInMiddle();
        
        return true;
        
    }


    /// <summary>
    /// When the coroutine ends in VinylPlayerHandler current song state is reported.
    /// </summary>
    /// <param name="leftRightPlayer"></param>
    /// <param name="songStateToReport"></param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public void ReportSongState(Constants.LeftRight leftRightPlayer, Constants.SongState songStateToReport)
    {
        switch (leftRightPlayer)
        {
            case Constants.LeftRight.Right:
                RightPlayerSongState = songStateToReport;

                switch (songStateToReport)
                {
                    case Constants.SongState.Empty:
                        HandleMainPlayer(Constants.LeftRight.Left);
                        PlayersSynced = false;
                        DancersAffected = false;
                        RightVinylPlayer.StopPlayAnimation();
                        Singleton<WaveformHandler>.Instance.DisableWaveForm(leftRightPlayer);
                        break;
                    case Constants.SongState.Intro:
                        Singleton<WaveformHandler>.Instance.StartIntro(leftRightPlayer, Singleton<MusicController>.Instance.RightVinylPlayerRecordData);
                        break;
                    case Constants.SongState.Main:
                        Singleton<WaveformHandler>.Instance.StartMain(leftRightPlayer);
                        break;
                    case Constants.SongState.Outro:
                        Singleton<WaveformHandler>.Instance.StartOutro(leftRightPlayer);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(songStateToReport), songStateToReport, null);
                }
                
                break;
            case Constants.LeftRight.Left:
                LeftPlayerSongState = songStateToReport;
                
                switch (songStateToReport)
                {
                    case Constants.SongState.Empty:
                        HandleMainPlayer(Constants.LeftRight.Right);
                        PlayersSynced = false;
                        DancersAffected = false;
                        LeftVinylPlayer.StopPlayAnimation();
                        Singleton<WaveformHandler>.Instance.DisableWaveForm(leftRightPlayer);
                        break;
                    case Constants.SongState.Intro:
                        Singleton<WaveformHandler>.Instance.StartIntro(leftRightPlayer, Singleton<MusicController>.Instance.LeftVinylPlayerRecordData);
                        break;
                    case Constants.SongState.Main:
                        Singleton<WaveformHandler>.Instance.StartMain(leftRightPlayer);
                        break;
                    case Constants.SongState.Outro:
                        Singleton<WaveformHandler>.Instance.StartOutro(leftRightPlayer);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(songStateToReport), songStateToReport, null);
                }
                
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(leftRightPlayer), leftRightPlayer, null);
        }
    }

    /// <summary>
    /// Handles the main player state whenever we change something.
    /// </summary>
    private void HandleMainPlayer(Constants.LeftRight leftRight)
    {
        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                
                Constants.UpgradeableRecord recordData;

                // First track starts - big party for the winner!
                switch (leftRight)
                {
                    case Constants.LeftRight.Right:
                        CrossFaderTo(Constants.CrossFaderState.Right);
                        MainPlayer = Constants.MainPlayer.Right;
                        recordData = Singleton<MusicController>.Instance.RightVinylPlayerRecordData;
                        break;
                    case Constants.LeftRight.Left:
                        CrossFaderTo(Constants.CrossFaderState.Left);
                        MainPlayer = Constants.MainPlayer.Left;
                        recordData = Singleton<MusicController>.Instance.LeftVinylPlayerRecordData;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(leftRight), leftRight, null);
                }
                
                // Begin the gig now
                BeginGig();
                
                Singleton<DancerController>.Instance.AffectDancers(recordData);
                DancersAffected = false;
                
                break;
            case Constants.MainPlayer.Right:
                
                // Loading second clip
                if (RightPlayerSongState == Constants.SongState.Empty)
                {
                    // Switch main player to the left side
                    MainPlayer = Constants.MainPlayer.Left;
                }

                break;
            case Constants.MainPlayer.Left:
                
                // Loading second clip
                if (LeftPlayerSongState == Constants.SongState.Empty)
                {
                    // Switch main player to the right side
                    MainPlayer = Constants.MainPlayer.Right;
                }

                break;
            default:
                break;
        }
        
        MainPlayerChanged();
    }
    
    #endregion


    #region Cross Fader Mechanic

    #region player clicked
    /// <summary>
    /// When mixer object is clicked - Handles all three states by itself.
    /// </summary>
    public void MixerObjectClicked()
    {
        if (_gamePaused || _godhandActive)
            return;
        
        // Analytics
        Singleton<AnalyticsHandler>.Instance.CrossfaderTapped();
        
        // Decide which sub method
        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                switch (CrossFaderState)
                {
                    case Constants.CrossFaderState.Right:
                        
                        // Fade to normal (middle)
                        CrossFaderTo(Constants.CrossFaderState.Middle);

                        // Double track playing
                        if (!_playersSynced && LeftPlayerSongState != Constants.SongState.Empty)
                        {
                            StartCoroutine(CrossFaderGodHandTimer());
                        }
                        // They are synced!
                        else if (!DancersAffected && LeftPlayerSongState != Constants.SongState.Empty)
                        {
                            Singleton<DancerController>.Instance.AffectDancers(Singleton<MusicController>.Instance.LeftVinylPlayerRecordData);
                            Singleton<InfoWaveHandler>.Instance.ShowCrossFaderIconOnIntro();
                            
                            if(_tutorialMode)
                                TutorialMenu.Instance.CrossFaderToMiddle();
                        }

                        break;
                    case Constants.CrossFaderState.Middle:
                        if (LeftPlayerSongState == Constants.SongState.Empty)
                        {
                            CrossFaderTo(Constants.CrossFaderState.Right);
                        }
                        else
                        {
                            // Only when synced
                            if (_playersSynced)
                            {
                                // Fade to one or other
                                if (_lastCrossSide == Constants.CrossFaderState.Right)
                                {
                                    CrossFaderTo(Constants.CrossFaderState.Left);
                                }
                                else if(_lastCrossSide == Constants.CrossFaderState.Left)
                                {
                                    CrossFaderTo(Constants.CrossFaderState.Right);
                                }
                                
                                if(_tutorialMode)
                                    TutorialMenu.Instance.CrossFaderToSide();
                            }
                        }

                        break;
                    case Constants.CrossFaderState.Left:
                        
                        // Fade to normal (middle)
                        CrossFaderTo(Constants.CrossFaderState.Middle);
                        
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                break;
            case Constants.MainPlayer.Left:
                switch (CrossFaderState)
                {
                    case Constants.CrossFaderState.Right:
                        
                        // Fade to normal (middle)
                        CrossFaderTo(Constants.CrossFaderState.Middle);

                        break;
                    case Constants.CrossFaderState.Middle:
                        if (RightPlayerSongState == Constants.SongState.Empty)
                        {
                            CrossFaderTo(Constants.CrossFaderState.Left);
                        }
                        else
                        {
                            // Only when synced
                            if (_playersSynced)
                            {
                                // Fade to one or other
                                if (_lastCrossSide == Constants.CrossFaderState.Right)
                                {
                                    CrossFaderTo(Constants.CrossFaderState.Left);
                                }
                                else if(_lastCrossSide == Constants.CrossFaderState.Left)
                                {
                                    CrossFaderTo(Constants.CrossFaderState.Right);
                                }
                                
                                if(_tutorialMode)
                                    TutorialMenu.Instance.CrossFaderToSide();
                            }
                        }

                        break;
                    case Constants.CrossFaderState.Left:
                        
                        // Fade to normal (middle)
                        CrossFaderTo(Constants.CrossFaderState.Middle);
                        
                        // Double track playing
                        if (!_playersSynced && RightPlayerSongState != Constants.SongState.Empty)
                        {
                            StartCoroutine(CrossFaderGodHandTimer());
                        }
                        // They are synced!
                        else if (!DancersAffected && RightPlayerSongState != Constants.SongState.Empty)
                        {
                            Singleton<DancerController>.Instance.AffectDancers(Singleton<MusicController>.Instance.RightVinylPlayerRecordData);
                            Singleton<InfoWaveHandler>.Instance.ShowCrossFaderIconOnIntro();
                            
                            if(_tutorialMode)
                                TutorialMenu.Instance.CrossFaderToMiddle();
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Fades cross fader to middle, right or left in music controller.
    /// </summary>
    /// <param name="crossFaderState"></param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private void CrossFaderTo(Constants.CrossFaderState crossFaderState)
    {
        // When gig ended do not change these values
        if(_gigEnded)
            return;
        
        switch (crossFaderState)
        {
            case Constants.CrossFaderState.Middle:
                _crossFaderState = Constants.CrossFaderState.Middle;
                Singleton<MusicController>.Instance.FadeToMiddle();
                Singleton<CrossFaderHandler>.Instance.FadeToMiddle();
                break;
            case Constants.CrossFaderState.Left:
                _crossFaderState = Constants.CrossFaderState.Left;
                Singleton<MusicController>.Instance.FadeToLeft();
                Singleton<CrossFaderHandler>.Instance.FadeToLeft();
                _lastCrossSide = _crossFaderState;
                break;
            case Constants.CrossFaderState.Right:
                _crossFaderState = Constants.CrossFaderState.Right;
                Singleton<MusicController>.Instance.FadeToRight();
                Singleton<CrossFaderHandler>.Instance.FadeToRight();
                _lastCrossSide = _crossFaderState;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(crossFaderState), crossFaderState, null);
        }
    }

    #endregion


    #region dual track main tracks
    
    /// <summary>
    /// When main tracks are running at the same time.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CrossFaderGodHandTimer()
    {
        _godhandActive = true;
        
        // Analytics
        Singleton<AnalyticsHandler>.Instance.HandOfGodTriggered();
        EventManager.TriggerEvent(EventManager.Events.CrossfaderGodHandTriggered);
        
        // Stop scoring while waiting
        StartScoringPenalty();

        float timer = 0f;

        while (timer < CrossFaderGodhandWaitTime)
        {
            if (_playersSynced)
            {
                break;
            }

            timer += Time.deltaTime;
            
            yield return null;
        }
        
        // Fade to last main
        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                CrossFaderTo(Constants.CrossFaderState.Right);
                break;
            case Constants.MainPlayer.Left:
                CrossFaderTo(Constants.CrossFaderState.Left);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        StopScoringPenalty();
        _godhandActive = false;
        
        yield return null;
    }


    /// <summary>
    /// Scoring pelanty starts.
    /// </summary>
    private void StartScoringPenalty()
    {
        // Stop scoring
        Singleton<ScoreSystem>.Instance.StopScoring();
        Singleton<GigUiHandler>.Instance.PlayScoringPenaltyAnimation();
        Singleton<CrossFaderHandler>.Instance.StartFlashing();
        Singleton<MixerObjectHandler>.Instance.FlashMixerUntilStopped();
    }


    /// <summary>
    /// Scoring penalty stops.
    /// </summary>
    private void StopScoringPenalty()
    {
        if (_gigEnded)
            return;

        Singleton<GigUiHandler>.Instance.StopScoringPenaltyAnimation();
        Singleton<ScoreSystem>.Instance.StartScoring();
        Singleton<CrossFaderHandler>.Instance.StopFlashing();
        Singleton<MixerObjectHandler>.Instance.StopFlashingMixer();
    }

    #endregion


    #region dual track intro
    /// <summary>
    /// Called when the other track becomes "Main", intro is sliding.
    /// </summary>
    private void CheckForCrossInMiddle()
    {
        // Only when the cross fader is in the middle
        if (CrossFaderState != Constants.CrossFaderState.Middle)
            return;

        StartCoroutine(CrossFaderGodHandTimer());
    }
    #endregion

    #endregion


    #region Record Spawner

    /// <summary>
    /// Spawns records.
    /// </summary>
    private void SpawnRecords()
    {
        Singleton<RecordBagHandler>.Instance.SpawnRecords();
    }

    #endregion


    #region Music Play

    /// <summary>
    /// Plays the selected track in music controller on the correct KoreographerTrackID number.
    /// </summary>
    /// <param name="recordData"></param>
    /// <param name="leftOrRightPlayer"></param>
    private void PlaySelectedTrack(Constants.UpgradeableRecord recordData, 
        Constants.LeftRight leftOrRightPlayer)
    {
        Singleton<MusicController>.Instance.PlaySelectedTrack(recordData, leftOrRightPlayer);
    }

    #endregion


    #region Tap to Tempo Mechanic

    /// <summary>
    /// Handles vinyl player clicked and deciding if it's the main or back up track's click. 
    /// </summary>
    /// <param name="rightOrLeftPlayer"></param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public void OnVinylPlayerClicked(Constants.LeftRight rightOrLeftPlayer)
    {
        switch (rightOrLeftPlayer)
        {
            case Constants.LeftRight.Right:
                if (Singleton<TapToTempoHandler>.Instance.RightPlayerTapToTempoActivated)
                    Singleton<TapToTempoHandler>.Instance.TapOnVinyl();
                break;
            case Constants.LeftRight.Left:
                if (Singleton<TapToTempoHandler>.Instance.LeftPlayerTapToTempoActivated)
                    Singleton<TapToTempoHandler>.Instance.TapOnVinyl();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(rightOrLeftPlayer), rightOrLeftPlayer, null);
        }
    }

    #endregion


    #region Koreographer Interactions
    /// <summary>
    /// Returns the beat count of the active player's song.
    /// </summary>
    /// <returns></returns>
    public int GetBeatCountFromActivePlayer()
    {
        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
            case Constants.MainPlayer.Right:
                return RightClipBeatCount();
            case Constants.MainPlayer.Left:
                return LeftClipBeatCount();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// Returns the Koreographer of the main player.
    /// </summary>
    /// <returns></returns>
    public Koreographer GetMainPlayerKoreographer()
    {
        Koreographer koreo = null;
        
        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                koreo = Singleton<MusicController>.Instance.RightKoreographer;
                break;
            case Constants.MainPlayer.Left:
                koreo = Singleton<MusicController>.Instance.LeftKoreographer;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return koreo;
    }


    #endregion


    #region Events

    /// <summary>
    /// Announce main player has changed.
    /// </summary>
    private void MainPlayerChanged()
    {
        EventManager.TriggerEvent(EventManager.Events.MainPlayerChanged);
    }
    
    
    /// <summary>
    /// Makes a color comparison with the currently playing record or active main player to see if they match any way.
    /// </summary>
    /// <param name="colorToCompare"></param>
    /// <returns></returns>
    public bool CompareToAudibleRecordColor(Constants.RecordAndDancerColors colorToCompare)
    {
        Constants.RecordAndDancerColors? clipColor = null;
        
        // Both main player and double track main
        if (!_playersSynced)
        {
            switch (_mainPlayer)
            {
                case Constants.MainPlayer.Idle:
                    break;
                case Constants.MainPlayer.Right:
                    clipColor = Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record
                        .RecordAndDancerColor;
                    break;
                case Constants.MainPlayer.Left:
                    clipColor = Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record.RecordAndDancerColor;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }            
        }
        else // other intro time
        {
            // We need to check for the cross fader while other intro is playing
            switch (_crossFaderState)
            {
                case Constants.CrossFaderState.Middle:
                    // Check if right player color is matching
                    if(Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record
                       .RecordAndDancerColor == colorToCompare)
                        return true;
                    // Check if left player color is matching
                    if (Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record
                        .RecordAndDancerColor == colorToCompare)
                        return true;
                    break;
                case Constants.CrossFaderState.Right:
                     clipColor = Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record
                        .RecordAndDancerColor;
                    break;
                case Constants.CrossFaderState.Left:
                    clipColor = Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record
                        .RecordAndDancerColor;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        // preBuzzer states wont have a color value
        if (clipColor == null)
        {
            return false;
        }
        else
        {
            return clipColor == colorToCompare;
        }
    }

    #endregion


    #region Game End

    /// <summary>
    /// Gig ending.
    /// </summary>
    /// <returns></returns>
    private IEnumerator GigTimerLoop()
    {
        // Update text one last time
        string formattedTimeString = SupportClass.GetTimeMinutesSecondsAsString(_gigDurationTimeSpan);
        Singleton<GigUiHandler>.Instance.SetGigTimeText(formattedTimeString);
        
        while(_gigCurrentDuration < _gigDurationTimeSpan)
        {
            if (!GamePaused && !_tutorialMode)
            {
                _gigCurrentDuration = _gigCurrentDuration.Add(TimeSpan.FromSeconds(Time.deltaTime));
                formattedTimeString =
                    SupportClass.GetTimeMinutesSecondsAsString(_gigDurationTimeSpan - _gigCurrentDuration);
                Singleton<GigUiHandler>.Instance.SetGigTimeText(formattedTimeString);

                EndingCountdown();
            }

            
            yield return null;
        }
        
        // Gig time is up, we can end the game
        EndGig();
    }

    private int _tempEndingSeconds = -1;

    /// <summary>
    /// Prompts a countdown for the gig ending part.
    /// </summary>
    private void EndingCountdown()
    {
        if (_gigDurationTimeSpan.Subtract(_gigCurrentDuration).TotalSeconds > 5d)
            return;
        
        if (_tempEndingSeconds == Mathf.CeilToInt((int)_gigDurationTimeSpan.Subtract(_gigCurrentDuration).TotalSeconds) + 1)
            return;

        _tempEndingSeconds = Mathf.CeilToInt((int)_gigDurationTimeSpan.Subtract(_gigCurrentDuration).TotalSeconds)+1;

        Singleton<GigUiHandler>.Instance.SetUpPromptText(_tempEndingSeconds.ToString());
    }

    #endregion


    #region Game Outcome
    
    /// <summary>
    /// Start the gig logic.
    /// </summary>
    private void BeginGig()
    {
        StartCoroutine(GigTimerLoop());
        Singleton<ScoreSystem>.Instance.StartScoring();
        Singleton<AnalyticsHandler>.Instance.GigStart(Singleton<GigInitials>.Instance.GigSetup);
    }
    
    /// <summary>
    /// Pause gig and song
    /// </summary>
    private void PauseGig()
    {
        if (_tutorialMode)
            return;
        
        GamePaused = true;
        Time.timeScale = 0f;
        Singleton<MusicController>.Instance.PauseMusic();
    }


    /// <summary>
    /// Pause gig and song called by tutorial manager.
    /// </summary>
    public void TutorialPauseGig()
    {
        GamePaused = true;
        Time.timeScale = 0f;
        Singleton<MusicController>.Instance.PauseMusic();
    }

    /// <summary>
    /// Unpauses the game.
    /// </summary>
    public void ContinueGig()
    {
        GamePaused = false;
        Time.timeScale = 1f;
        if (Singleton<MusicController>.Instance != null)
        {
            Singleton<MusicController>.Instance.UnpauseMusic();
        }
    }


    /// <summary>
    /// Pause is exited.
    /// </summary>
    public void ExitGig()
    {
        Time.timeScale = 1f;
        Singleton<GameDataHandler>.Instance.SaveGig(Singleton<GigInitials>.Instance.GigSetup.FameFromStars[0],
            Singleton<GigInitials>.Instance.GigSetup.CashFromStars[0], null);
        Singleton<SceneLoader>.Instance.LoadScene(Constants.SceneIndexes.MainMenu);
    }
    
    
    /// <summary>
    /// Changes the UI to prompt the user for the gig has ended.
    /// </summary>
    private void EndGig()
    {
        // Make sure end method is not called more than once
        _gigEnded = true;
        
        Singleton<GigUiHandler>.Instance.SetUpPromptText("Gig End\nWell Played!");
        Singleton<ScoreSystem>.Instance.StopScoring();

        var score = Singleton<ScoreSystem>.Instance.RoundedScore;
        var stars = GetStars(Singleton<ScoreSystem>.Instance.RoundedScore);
        GigData gigData = new GigData
        {
            ClubId = Singleton<GigInitials>.Instance.GigSetup.ClubId,
            GigId = Singleton<GigInitials>.Instance.GigSetup.GigId,
            LevelId = Singleton<GigInitials>.Instance.GigSetup.LevelId,
            Score = score,
            Stars = stars,
        };

        var fame = GetFame(gigData.Stars);
        var cashFromStars = GetCashFromStars(gigData.Stars);
        var cashFromScore = GetCashFromScore(gigData.Score);
        if (gigData.LevelId > 0)
        {
            Singleton<GameDataHandler>.Instance.SaveGig(fame, cashFromScore + cashFromStars, gigData);
        }
        
        SimpleMenu<GigEndingMenu>.Show();
        GigEndingMenu.Instance.PresentGigStats(gigData, cashFromScore, cashFromStars, fame);
        Singleton<MusicController>.Instance.EndGig();
        
        // Analytics
        Singleton<AnalyticsHandler>.Instance.GigEnd(gigData, cashFromScore + cashFromStars, fame);
    }

    #endregion


    #region Animation Time

    /// <summary>
    /// Fade in-out flashes mixer at once - used to prompt color prompt at edge cases.
    /// </summary>
    /// <param name="waitBefore"></param>
    /// <param name="durationSeconds"></param>
    public void FlashMixer(float waitBefore, float durationSeconds)
    {
        Singleton<MixerObjectHandler>.Instance.FlashMixer(waitBefore, durationSeconds);
    }

    
    /// <summary>
    /// Flashes the secondary records at once - used to prompt color prompt at edge cases.
    /// </summary>
    public void FlashSecondaryPlayer(float waitBefore, float durationSeconds)
    {
        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                // Flash left
                LeftVinylPlayer.FlashPlayer(waitBefore, durationSeconds);
                break;
            case Constants.MainPlayer.Left:
                // Flash right
                RightVinylPlayer.FlashPlayer(waitBefore, durationSeconds);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// Flashes record bags at once - used to prompt color prompt at edge cases.
    /// </summary>
    public void FlashBags(float waitSeconds, float durationSeconds)
    {
        Singleton<RecordBagHandler>.Instance.FlashRecordBags(waitSeconds, durationSeconds);
    }

    #endregion


    #region Gig Ending Calculation

    /// <summary>
    /// Returns stars by score.
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    private static int GetStars(int score)
    {
        int tempStars = 0;

        if (score < Singleton<GigInitials>.Instance.GigSetup.StarRequirements[1])
        {
            tempStars = 0;
        }
        else if (score < Singleton<GigInitials>.Instance.GigSetup.StarRequirements[2])
        {
            tempStars = 1;
        }
        else if (score < Singleton<GigInitials>.Instance.GigSetup.StarRequirements[3])
        {
            tempStars = 2;
        }
        else
        {
            tempStars = 3;
        }

        return tempStars;
    }

    /// <summary>
    /// Returns fame from stars.
    /// </summary>
    /// <param name="stars"></param>
    /// <returns></returns>
    private static int GetFame(int stars)
    {
        return Singleton<GigInitials>.Instance.GigSetup.FameFromStars[stars];
    }

    /// <summary>
    /// Returns cash vale from stars
    /// </summary>
    /// <param name="stars"></param>
    /// <returns></returns>
    private static int GetCashFromStars(int stars)
    {
        return Singleton<GigInitials>.Instance.GigSetup.CashFromStars[stars];
    }
    
    /// <summary>
    /// Returns cash value from the score
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    private static int GetCashFromScore(int score)
    {
        return score / 100;
    }

    #endregion


    #region Pause Menu

    public void PauseButtonClicked()
    {
        PauseGig();
    }

    public void PauseContinueButtonClicked()
    {
        ContinueGig();
    }

    #endregion


    #region Koreo

    /// <summary>
    /// Registers required events after the instance are loaded.
    /// </summary>
    private void RegisterKoreographyEvents()
    {
        StartCoroutine(WaitForKoreographerInit());
    }


    private IEnumerator WaitForKoreographerInit()
    {
        while (Singleton<MusicController>.Instance == null)
        {
            yield return null;
        }

        while (Singleton<MusicController>.Instance.RightKoreographer == null ||
               Singleton<MusicController>.Instance.LeftKoreographer == null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Unregisters events on koreo.
    /// </summary>
    private void UnregisterKoreographyEvents()
    {
        if (Singleton<MusicController>.Instance == null) return;
        if (Singleton<MusicController>.Instance.RightKoreographer != null) Singleton<MusicController>.Instance.RightKoreographer.UnregisterForAllEvents(this);
        if (Singleton<MusicController>.Instance.LeftKoreographer != null) Singleton<MusicController>.Instance.LeftKoreographer.UnregisterForAllEvents(this);
    }

    #endregion


    #region Tutorial

    /// <summary>
    /// Announce tutorial has ended.
    /// </summary>
    public void EndTutorialMode()
    {
        _tutorialMode = false;
    }

    #endregion

}
