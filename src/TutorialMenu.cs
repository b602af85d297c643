/*
 * Runs the scripted manager dialogue for every tutorial stage as one overlay menu. Show opens it,
 * and StartTutorialStage records the stage and calls that stage's sequence method. Each sequence
 * method draws the screen for the current _step and usually schedules the continue button after
 * _waitForClick seconds. Pressing that button reaches FrameClicked, which dispatches on
 * _currentStage to a handler that hides the button, increments _step and reruns the same sequence.
 * Gig steps that return without the button wait for gameplay callbacks (record started,
 * tap-to-tempo and crossfader notices) to advance _step, and finished stages are marked completed
 * in GameDataHandler before the menu hides.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TutorialMenu : Menu<TutorialMenu>
{
    [Header("Manager Dialog")]
    [SerializeField] private GameObject _managerParent;
    [SerializeField] private GameObject _playerBubbleParent;
    [SerializeField] private Text _playerBubbleText;
    [SerializeField] private GameObject _managerBubbleParent;
    [SerializeField] private Text _managerBubbleText;

    [Header("Name Prompt")]
    [SerializeField] private GameObject _namePromptParent;
    [SerializeField] private InputField _nameInputField;

    [SerializeField] private float _stepWaitTimeSeconds;

    [SerializeField] private Button _confirmButton;

    [Header("Misc")]
    [SerializeField] private GameObject _clickBlocker;
    /// <summary>
    /// Cash granted once BackFromGigSequence reaches step 2.
    /// </summary>
    [SerializeField] private int _cashFromTutorial;
    /// <summary>
    /// Continue button. It is enabled after a delay and disabled by each frame-click handler before
    /// _step moves on.
    /// </summary>
    [SerializeField] private GameObject _clickButton;

    /// <summary>
    /// Real-time delay, in seconds, between showing a dialogue step and enabling the continue
    /// button.
    /// </summary>
    [SerializeField] private float _waitForClick;

    /// <summary>
    /// Chooses which sequence and which frame-click handler FrameClicked runs.
    /// </summary>
    private Constants.TutorialStages _currentStage;

    /// <summary>
    /// Position inside the active sequence. Click handlers and NextGigStep increment it, and the
    /// retry paths in PlayerStarted and TapToTempoFailed decrement it. StartTutorialStage leaves it
    /// as it is.
    /// </summary>
    private int _step;

    /// <summary>
    /// Handle of the latest delayed call started with stopIntended. It is set back to null when
    /// that call runs or is stopped. A newer one overwrites it, so only the most recent one can be
    /// cancelled.
    /// </summary>
    private Coroutine _coroutine;

    /// <summary>
    /// True while the crossfader warning is showing. It diverts Gig-stage clicks to
    /// HideCrossfaderPrompt, so closing the warning does not advance _step.
    /// </summary>
    private bool GodHandTriggered = false;

    /// <summary>
    /// Duration passed to the bag, deck and mixer flash calls.
    /// </summary>
    [SerializeField] private float _objectsFlashingTimeSeconds = 3;

    /// <summary>
    /// Opens the menu, then starts the requested stage on its instance. The dialogue for that stage
    /// begins at whatever _step currently holds.
    /// </summary>
    public static void Show(Constants.TutorialStages stageToStart)
    {
        Open();
        Instance.StartTutorialStage(stageToStart);
    }

    public static void Hide()
    {
        Close();
    }

    /// <summary>
    /// Stores the stage first, because every later click is routed by _currentStage, and then
    /// launches the stage's sequence either immediately or after a delay.
    /// </summary>
    private void StartTutorialStage(Constants.TutorialStages stageToStart)
    {
        _currentStage = stageToStart;
        switch (stageToStart)
        {
            
            case Constants.TutorialStages.NameAsking:
                NamePromptSequence();
                break;
            
            case Constants.TutorialStages.Gig:
                // The crossfader warning is only listened for during the gig stage. OnDisable
                // removes the listener.
                EventManager.StartListening(EventManager.Events.CrossfaderGodHandTriggered, CrossFaderGodHandTriggered);
                // The extra second follows the scene load. For example, if PreviousLoadingWaitTime
                // is 2, the first gig step appears 3 real seconds after the stage starts.
                WaitAndStartMethod(SceneLoader.Instance.PreviousLoadingWaitTime + 1, GigSequence);
                break;

            case Constants.TutorialStages.Store:
                RecordStoreSequence();
                break;

            case Constants.TutorialStages.Home:
                HomeSequence();
                break;

            case Constants.TutorialStages.Club:
                ClubSequence();
                break;

            case Constants.TutorialStages.BackFromGig:
                WaitAndStartMethod(SceneLoader.Instance.PreviousLoadingWaitTime + 1, BackFromGigSequence);
                break;

            case Constants.TutorialStages.BackFromStore:
                BackFromStore();
                break;

            case Constants.TutorialStages.Insights:
                InsightsSequence();
                break;

            case Constants.TutorialStages.Ad:
                AdSequence();
                break;

            case Constants.TutorialStages.GigPrematureExit:
                GigPrematureExitSequence();
                break;

            default:
                // Any stage value not listed above throws.
                throw new ArgumentOutOfRangeException("stageToStart", stageToStart, null);
        }
    }

    private void NamePromptSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        // Blocks taps on the screen behind the dialogue for the whole name conversation.
        if(!_clickBlocker.activeInHierarchy)
            _clickBlocker.SetActive(true);

        // Steps 0 to 2 and step 4 end by scheduling the continue button. Step 3 returns without
        // it, because ConfirmName schedules it once a name is saved. Step 5 leaves for the gig.
        switch (_step)
        {
            case 0:
                _managerParent.SetActive(true);
                _managerBubbleText.text = "Hey there, are you a Dj?";
                _managerBubbleParent.SetActive(true);
                break;

            case 1:
                _playerBubbleText.text = "Ummm.. Yeah, I am!";
                _playerBubbleParent.SetActive(true);
                break;

            case 2:
                _managerBubbleText.text = "You look like you need a manager. What's your stage name?";
                break;

            case 3:
                OpenNamePrompt();
                return;

            case 4:
                _playerBubbleParent.SetActive(false);
                _namePromptParent.SetActive(false);
                // Reads back the name stored by ConfirmName, including its "DJ " prefix.
                _managerBubbleText.text = $"Alright {GameDataHandler.Instance.PlayerData.Name}. Let's go to the club and see whats you got!";
                break;

            case 5:
                StartTutorialGig();
                return;

            default:
                return;
        }

        // Steps 0, 1, 2 and 4 reach this line. The click that follows moves to the next step.
        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    /// <summary>
    /// Hides the button before stepping, so a new dialogue step has to wait _waitForClick again
    /// before it can be skipped.
    /// </summary>
    private void NameAskingFrameClicked()
    {
        DisableClickButton();
        _step++;
        NamePromptSequence();
    }

    private void OpenNamePrompt()
    {
        _namePromptParent.SetActive(true);
        _playerBubbleText.text = "It is...";
    }

    /// <summary>
    /// Public entry for the confirm button of the name prompt.
    /// </summary>
    public void ConfirmClicked()
    {
        ConfirmName();
    }

    private void ConfirmName()
    {
        // An empty field is ignored and the prompt stays open. Text made only of spaces is not
        // empty and passes this check.
        if(_nameInputField.text == string.Empty)
            return;

        // The prefix is always added. For example, typing "Nova" stores "DJ Nova", and every
        // registered text element is refreshed to show it.
        GameDataHandler.Instance.SavePlayerName("DJ " + _nameInputField.text);
        TextDataUpdater.Instance.UpdateTextElements();

        // Locking both controls stops a second confirm from saving the name again.
        _nameInputField.interactable = false;
        _confirmButton.interactable = false;
        _playerBubbleText.text = "It is... " + GameDataHandler.Instance.PlayerData.Name + "!";
        // The click that follows moves the name sequence from step 3 to step 4.
        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void StartTutorialGig()
    {
        // When reached from NamePromptSequence, _currentStage is NameAsking, so that stage is
        // marked done before the gig starts.
        GameDataHandler.Instance.SetTutorialStageCompleted(_currentStage);
        GigSetupHandler.Instance.StartTutorialGig();
    }

    /// <summary>
    /// Alternates dialogue steps with player-action steps. Steps 1, 4, 7, 10 and 12 unblock the
    /// game and return without the continue button. PlayerStarted, TapToTempoSuccess,
    /// CrossFaderToMiddle and CrossFaderToSide then move _step on when the player does the
    /// requested action.
    /// </summary>
    private void GigSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                RecordBagHandler.Instance.DisableClickOnBags();
                _managerParent.SetActive(true);
                _managerBubbleText.text = "Tap the record bag to open it, pick any record and drag it on the deck.";
                _managerBubbleParent.SetActive(true);
                _clickBlocker.SetActive(true);
                // Sets the tap-to-tempo hit window to 70 for the tutorial gig.
                TapToTempoHandler.Instance.SetHitWindowPercentage(70);
                GameController.Instance.FlashBags(0, _objectsFlashingTimeSeconds);
                break;
            
            case 1:
                RecordBagHandler.Instance.EnableClickOnBags();
                _managerParent.SetActive(false);
                _clickBlocker.SetActive(false);
                return;

            case 2:
                RecordBagHandler.Instance.DisableClickOnBags();
                _clickBlocker.SetActive(true);
                // The pause runs 2 real seconds later and is tracked, so step 4 can cancel it if
                // it is still waiting.
                WaitAndStartMethod(2, GameController.Instance.TutorialPauseGig, true);
                _managerParent.SetActive(true);
                _managerBubbleText.text = "Great, now clubbers with same colored outfit as the record came to the dancefloor!";
                break;

            case 3:
                _managerBubbleText.text = "Lets mix in another record! Tap the bag again, pick record with different color and drag it on the other deck.";
                GameController.Instance.FlashBags(0, _objectsFlashingTimeSeconds);
                break;
            
            case 4:
                RecordBagHandler.Instance.EnableClickOnBags();
                _clickBlocker.SetActive(false);
                _managerParent.SetActive(false);
                // Cancels a pending tracked pause, so it cannot stop the gig right after it
                // resumes.
                StopCurrentCoroutine();
                GameController.Instance.ContinueGig();
                return;

            case 5:
                RecordBagHandler.Instance.DisableClickOnBags();
                _clickBlocker.SetActive(true);
                WaitAndStartMethod(2, GameController.Instance.TutorialPauseGig, true);
                _managerParent.SetActive(true);
                _managerBubbleText.text = "Before we play it, we need to beat match it. Wait for the record icons to appear on the beatblocks!";
                break;

            case 6:
                _managerBubbleText.text = "Tap the deck with new record 4 times on beat when the icons are exactly in the center position.";
                // Flashes the deck the new record was placed on, which is the one the player must
                // tap.
                GameController.Instance.FlashSecondaryPlayer(0, _objectsFlashingTimeSeconds);
                break;

            case 7:
                RecordBagHandler.Instance.EnableClickOnBags();
                _clickBlocker.SetActive(false);
                _managerParent.SetActive(false);
                StopCurrentCoroutine();
                GameController.Instance.ContinueGig();
                return;
            
            case 8:
                RecordBagHandler.Instance.DisableClickOnBags();
                _clickBlocker.SetActive(true);
                // The pause here comes after only half a second, because the next instruction
                // depends on what is showing on the beatblocks right now.
                WaitAndStartMethod(.5f, GameController.Instance.TutorialPauseGig, true);
                _managerParent.SetActive(true);
                _managerBubbleText.text = "Great, the tracks are now in perfect sync!";

                break;

            case 9:
                GameController.Instance.FlashMixer(0, _objectsFlashingTimeSeconds);
                _managerBubbleText.text = "Tap the mixer to move crossfader on middle position after the icon on the beatblocks reach the center!";
                break;

            case 10:
                RecordBagHandler.Instance.EnableClickOnBags();
                _clickBlocker.SetActive(false);
                _managerParent.SetActive(false);
                StopCurrentCoroutine();
                GameController.Instance.ContinueGig();
                return;
            
            case 11:
                RecordBagHandler.Instance.DisableClickOnBags();
                _clickBlocker.SetActive(true);
                WaitAndStartMethod(.5f, GameController.Instance.TutorialPauseGig, true);
                _managerParent.SetActive(true);
                _managerBubbleText.text = "Awesome! Tap the mixer again to push crossfader all the way when the first record stops playing.";
                break;

            case 12:
                RecordBagHandler.Instance.EnableClickOnBags();
                _clickBlocker.SetActive(false);
                StopCurrentCoroutine();
                GameController.Instance.ContinueGig();
                _managerParent.SetActive(false);
                return;
            
            case 13:
                RecordBagHandler.Instance.DisableClickOnBags();
                _managerParent.SetActive(true);
                _managerBubbleText.text = "You made a lot of clubbers happy, well done! The more of them are dancing, the more points you get!";
                break;
            
            case 14:
                _managerBubbleText.text = "However, they won't stay happy for long. See the bar on top of the clubbers?";
                break;

            case 15:
                _managerBubbleText.text = "It tells you how long they'll stay on the dancefloor. Once the record they like stops playing, it will start decreasing.";
                break;

            case 16:
                _managerBubbleText.text = "Once it hits zero they will leave, so you better start playing the next record already!";
                break;

            case 17:
                RecordBagHandler.Instance.EnableClickOnBags();
                _managerParent.SetActive(false);
                // Leaves tutorial mode and saves the Gig stage as completed before the last click
                // closes the menu at step 18.
                GameController.Instance.EndTutorialMode();
                GameDataHandler.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Gig);
                break;

            case 18:
                Hide();
                return;
            
            default:
                return;
        }

        // Dialogue steps reach this line. Player-action steps and step 18 return earlier.
        WaitAndStartMethod(_waitForClick, EnableClickButton);

    }

    private void GigFrameClicked()
    {
        DisableClickButton();
        _step++;
        GigSequence();
    }

    /// <summary>
    /// Advances from gameplay callbacks. The continue button is already hidden at these steps,
    /// because the click that led to them disabled it.
    /// </summary>
    private void NextGigStep()
    {
        _step++;
        GigSequence();
    }

    /// <summary>
    /// Reacts to a record being started during the gig. At step 1 any record advances the tutorial.
    /// At step 4 the record must differ in colour from the one on the current main deck. At other
    /// steps nothing happens.
    /// </summary>
    public bool PlayerStarted(Constants.UpgradeableRecord record)
    {
        if(_step == 1)
        {
            NextGigStep();
        }
        else if(_step == 4)
        {
            // track color

            Constants.RecordAndDancerColors color = record.Record.RecordAndDancerColor;
            bool sameColor = false;

            // With no main deck (Idle), sameColor stays false and the record is accepted.
            switch (GameController.Instance.MainPlayer)
            {
                
                case Constants.MainPlayer.Idle:
                    break;
                
                case Constants.MainPlayer.Right:
                    sameColor = color == MusicController.Instance.RightVinylPlayerRecordData.Record.RecordAndDancerColor;
                    break;
                
                case Constants.MainPlayer.Left:
                    sameColor = color == MusicController.Instance.LeftVinylPlayerRecordData.Record.RecordAndDancerColor;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (sameColor)
            {
                RecordBagHandler.Instance.DisableClickOnBags();
                _managerParent.SetActive(true);
                _managerBubbleText.text = "You are already playing a record of that color. Pick another one!";
                // Moves _step back from 4 to 3. The scheduled click then raises it to 4 again, and
                // GigSequence case 4 re-enables the bags so the player can pick once more.
                _step--;
                WaitAndStartMethod(_waitForClick, EnableClickButton);
                // Returns true only when the pick is rejected for a matching colour.
                return true;
            }

            NextGigStep();
            return false;
        }

        return false;
    }

    /// <summary>
    /// Only counts at step 7. It moves back to 6 and pauses the gig. The next click returns to step
    /// 7, which resumes play for another attempt.
    /// </summary>
    public void TapToTempoFailed()
    {
        if(_step != 7)
            return;

        RecordBagHandler.Instance.DisableClickOnBags();
        _step--;
        WaitAndStartMethod(.5f, GameController.Instance.TutorialPauseGig, true);
        _managerParent.SetActive(true);
        _managerBubbleText.text = "You almost got it. Try again soon!";
        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    public void TapToTempoSuccess()
    {
        if(_step != 7)
            return;

        NextGigStep();
    }

    /// <summary>
    /// Only the step waiting for a crossfader move to the middle (10) advances, to 11.
    /// </summary>
    public void CrossFaderToMiddle()
    {
        if(_step != 10)
            return;

        NextGigStep();
    }

    /// <summary>
    /// Only step 12 advances, to 13, when the crossfader is pushed fully to one side.
    /// </summary>
    public void CrossFaderToSide()
    {
        if(_step != 12)
            return;

        NextGigStep();
    }

    /// <summary>
    /// Can fire at any gig step while the listener is registered. It pauses after 1 real second and
    /// shows a warning. _step is not changed.
    /// </summary>
    public void CrossFaderGodHandTriggered()
    {
        _clickBlocker.SetActive(true);
        GodHandTriggered = true;
        RecordBagHandler.Instance.DisableClickOnBags();
        WaitAndStartMethod(1, GameController.Instance.TutorialPauseGig, true);
        _managerBubbleText.text = "That hurt my ears! Wait until the tracks are in sync before you tap the mixer.";
        _managerParent.SetActive(true);
        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    /// <summary>
    /// Closes the crossfader warning. It cancels the tracked pause if it is still pending, clears
    /// the flag and resumes the gig, so the player returns to the same step.
    /// </summary>
    private void HideCrossfaderPrompt()
    {
        DisableClickButton();
        StopCurrentCoroutine();
        _clickBlocker.SetActive(false);
        _managerParent.SetActive(false);
        GodHandTriggered = false;
        GameController.Instance.ContinueGig();
    }

    private void BackFromGigSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                _clickBlocker.SetActive(true);
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "Not bad, you can definitely spin but you need more records!";
                break;

            case 1:
                _playerBubbleParent.SetActive(true);
                _playerBubbleText.text = "Yeah I know, but I dont got any money...";
                break;

            case 2:
                _managerBubbleText.text = "Here's some money to get you started. Lets consider it as an advance.";
                // Adds the cash each time step 2 runs.
                GameDataHandler.Instance.AcquireCash(_cashFromTutorial);
                break;

            case 3:
                _playerBubbleText.text = "Wow!! Thanks man, now I can buy the new Play Station";
                break;

            case 4:
                _managerBubbleText.text = "NO dummy!! It's for the records. Lets visit the local record store";
                break;

            case 5:
                GameDataHandler.Instance.SetTutorialStageCompleted(Constants.TutorialStages.BackFromGig);
                Hide();
                // Opens the store right after this menu hides, once the stage is saved as
                // completed.
                SimpleMenu<StoreMenu>.Show();
                return;

            default:
                return;
        }

        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void BackFromGigFrameClick()
    {
        DisableClickButton();
        _step++;
        BackFromGigSequence();
    }

    /// <summary>
    /// Step 0 schedules its own continue button. Step 1 saves the stage and hides the menu without
    /// scheduling another.
    /// </summary>
    private void RecordStoreSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                _clickBlocker.SetActive(true);
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "You should at least buy yellow & cyan records for your next gigs";
                WaitAndStartMethod(_waitForClick, EnableClickButton);
                break;

            case 1:
                GameDataHandler.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Store);
                Hide();
                break;

            default:
                return;
        }
    }

    private void RecordStoreFrameClick()
    {
        DisableClickButton();
        _step++;
        RecordStoreSequence();
    }

    /// <summary>
    /// One-screen stage. Its analytics step is fixed at 0 here and 1 on the click, rather than read
    /// from _step.
    /// </summary>
    private void BackFromStore()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, 0);

        _clickBlocker.SetActive(true);
        _managerParent.SetActive(true);
        _managerBubbleParent.SetActive(true);
        _managerBubbleText.text = "Great! Now go play some gigs and earn money but make sure you visit home to sort your record bags.";
        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void BackFromStoreFrameClick()
    {
        DisableClickButton();
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, 1);
        GameDataHandler.Instance.SetTutorialStageCompleted(Constants.TutorialStages.BackFromStore);
        // Starts the Ad stage within the same open menu. _currentStage becomes Ad, so later clicks
        // go to AdFrameClick.
        StartTutorialStage(Constants.TutorialStages.Ad);
    }

    private void HomeSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                _clickBlocker.SetActive(true);
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "Hey " + GameDataHandler.Instance.PlayerData.Name + "! I was in the neighbourhood so I wanted to drop in.";
                break;

            case 1:
                _managerBubbleText.text = "You know you can sort your record bag, upgrade your records or get some good insight on what you're playing here!";
                // Opens the record bag view behind the dialogue, ready for the next instruction.
                HomeMenu.Instance.RecordBagButtonClicked();
                break;

            case 2:
                _managerBubbleText.text = "Pick a record from your collection and place it in either of the bags. Remember both can only hold 4 records!";
                break;

            case 3:
                GameDataHandler.Instance.SetTutorialStageCompleted(_currentStage);
                Hide();
                return;

            default:
                return;
        }

        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void HomeFrameClicked()
    {
        DisableClickButton();
        _step++;
        HomeSequence();
    }
    
    private void InsightsSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            
            case 0:
                _clickBlocker.SetActive(true);
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "The insight windows shows you how the record affects the clubbers";
                break;

            case 1:
                _managerBubbleText.text = "Upgrading a record increases its stats. Upgrade a record when you have multiple copies!";
                break;

            case 2:
                GameDataHandler.Instance.SetTutorialStageCompleted(_currentStage);
                Hide();
                return;

            default:
                return;
        }

        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void InsightsFrameClicked()
    {
        DisableClickButton();
        _step++;
        InsightsSequence();
    }

    private void ClubSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                _clickBlocker.SetActive(true);
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "Here's a list of the events the club is hosting. Your performance is measured with a number of smileys";
                break;

            case 1:
                _managerBubbleText.text = "To play bigger shows you have to impress the club owners and collect enough smileys!";
                break;

            case 2:
                _managerBubbleText.text = "To do that you will need bigger & better record collection. Good luck buddy!";
                break;

            case 3:
                GameDataHandler.Instance.SetTutorialStageCompleted(_currentStage);
                Hide();
                return;

            default:
                return;
        }

        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void ClubFrameClicked()
    {
        DisableClickButton();
        _step++;
        ClubSequence();
    }

    /// <summary>
    /// Step 0 needs no click. It focuses the map on the ad offer, raises _step itself and reruns
    /// this method 8 real seconds later at step 1. A click at step 1 then reaches step 2, which
    /// saves the stage and hides the menu.
    /// </summary>
    private void AdSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                // The argument 4 is passed to CenterOnAdOffer as it stands.
                MapMenu.Instance.CenterOnAdOffer(4);
                _clickBlocker.SetActive(true);
                _step++;
                WaitAndStartMethod(8, AdSequence);
                return;

            case 1:
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "The ad-van just appeared! You can earn some extra $$$ by clicking it... and you should, it's not always around!";
                break;

            case 2:
                GameDataHandler.Instance.SetTutorialStageCompleted(_currentStage);
                Hide();
                return;

            default:
                return;
        }

        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void AdFrameClick()
    {
        DisableClickButton();
        _step++;
        AdSequence();
    }

    private void GigPrematureExitSequence()
    {
        AnalyticsHandler.Instance.TutorialEvent(_currentStage, _step);

        switch (_step)
        {
            case 0:
                _clickBlocker.SetActive(true);
                _managerParent.SetActive(true);
                _managerBubbleParent.SetActive(true);
                _managerBubbleText.text = "Hey you! What happened last time? You just left me by myself to the club!";
                break;

            case 1:
                _managerBubbleText.text = "Now lets go there again and you can show me what you got.";
                break;

            case 2:
                // Restarts the tutorial gig without marking any stage as completed here.
                GigSetupHandler.Instance.StartTutorialGig();
                return;

            default:
                return;
        }

        WaitAndStartMethod(_waitForClick, EnableClickButton);
    }

    private void GigPrematureExitFrameClicked()
    {
        DisableClickButton();
        _step++;
        GigPrematureExitSequence();
    }

    private delegate void DelegateMethod();

    /// <summary>
    /// Runs method after a real-time delay. Only calls with stopIntended are stored in _coroutine
    /// and can be cancelled by StopCurrentCoroutine. The other calls always run once their wait
    /// ends.
    /// </summary>
    private void WaitAndStartMethod(float secondsToWait, DelegateMethod method, bool stopIntended = false)
    {
        if(stopIntended)
            _coroutine = StartCoroutine(EnumeratorWaitAndStartMethod(secondsToWait, method, true));
        else
            StartCoroutine(EnumeratorWaitAndStartMethod(secondsToWait, method));
    }

    private IEnumerator EnumeratorWaitAndStartMethod(float secondsToWait, DelegateMethod method, bool stopIntended = false)
    {
        // WaitForSecondsRealtime counts unscaled time, so the delay keeps running when
        // Time.timeScale is changed.
        yield return new WaitForSecondsRealtime(secondsToWait);
        method();
        // Clears the handle after the call, so a later StopCurrentCoroutine does not try to stop a
        // finished coroutine.
        if(stopIntended)
            _coroutine = null;
        yield return null;
    }

    /// <summary>
    /// Returns without doing anything when no tracked call is pending.
    /// </summary>
    private void StopCurrentCoroutine()
    {
        if(_coroutine == null)
            return;
        StopCoroutine(_coroutine);
        _coroutine = null;
    }

    /// <summary>
    /// Routes a continue-button press to the handler for _currentStage. In the Gig stage, an open
    /// crossfader warning takes priority over advancing.
    /// </summary>
    public void FrameClicked()
    {
        switch (_currentStage)
        {
            case Constants.TutorialStages.NameAsking:
                NameAskingFrameClicked();
                break;
            
            case Constants.TutorialStages.Gig:
                if(GodHandTriggered)
                    HideCrossfaderPrompt();
                else
                    GigFrameClicked();
                break;

            case Constants.TutorialStages.Store:
                RecordStoreFrameClick();
                break;

            case Constants.TutorialStages.Home:
                HomeFrameClicked();
                break;

            case Constants.TutorialStages.Club:
                ClubFrameClicked();
                break;

            case Constants.TutorialStages.BackFromGig:
                BackFromGigFrameClick();
                break;

            case Constants.TutorialStages.BackFromStore:
                BackFromStoreFrameClick();
                break;

            case Constants.TutorialStages.Insights:
                InsightsFrameClicked();
                break;

            case Constants.TutorialStages.Ad:
                AdFrameClick();
                break;

            case Constants.TutorialStages.GigPrematureExit:
                GigPrematureExitFrameClicked();
                break;

            default:
                // Any stage value not listed above throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void EnableClickButton()
    {
        _clickButton.SetActive(true);
    }

    private void DisableClickButton()
    {
        _clickButton.SetActive(false);
    }

    /// <summary>
    /// Removes the crossfader listener that StartTutorialStage adds for the Gig stage.
    /// </summary>
    private void OnDisable()
    {
        UnregisterMyEventListeners();
    }

    private void UnregisterMyEventListeners()
    {
        EventManager.StopListening(EventManager.Events.CrossfaderGodHandTriggered, CrossFaderGodHandTriggered);
    }

    /// <summary>
    /// Back input is ignored while the tutorial is open.
    /// </summary>
    public override void OnBackPressed() { }
}
