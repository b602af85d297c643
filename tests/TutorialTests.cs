/*
 * Tests the tutorial. Each test starts with some stages marked done, steps through the manager's
 * lines, and checks the text shown, the scene, time scale and which stages are recorded as
 * completed. Next waits for the click frame and then taps it. TapOnTheBeat waits for the
 * tap-to-tempo prompt before tapping in rhythm. LeaveAndRestart shows that a finished stage stays
 * finished in a new session, and the last test checks that a stage only starts once its earlier
 * stages are done.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;
using Stage = Constants.TutorialStages;

namespace Tests
{
    public class TutorialTests : GameTest
    {
        /// <summary>
        /// The getter reads Singleton.Instance on every access, so after a restart it returns the
        /// new instance, not a stale one.
        /// </summary>
        static GameDataHandler Data => Singleton<GameDataHandler>.Instance;

        /// <summary>Taps the tutorial's click frame once it shows, as many times as asked.</summary>
        void Next(int times = 1)
        {
            // Every tap is preceded by a 1.1 second wait, so Next(3) runs three wait-then-tap
            // pairs.
            for (var i = 0; i < times; i++) Do("wait 1.1", "tap NextButton");
        }

        /// <summary>Waits for the tap-to-tempo prompt on the right deck, then taps it on the beat that many times.</summary>
        void TapOnTheBeat(int taps)
        {
            // Blocks until the right deck's prompt is active, so the taps cannot land before the
            // game is listening.
            Until(() => Singleton<TapToTempoHandler>.Instance.RightPlayerTapToTempoActivated);
            Do("wait 0.4");
            // The taps come 0.4333 seconds apart, about 138 a minute. With taps set to 0 the
            // method only waits for the prompt.
            for (var i = 0; i < taps; i++) Do("tap RightDeck", "wait 0.4333");
        }

        /// <summary>Leaves the app (the game saves) and starts it again on the same save.</summary>
        void LeaveAndRestart()
        {
            Engine.ApplicationPause(true);
            Restart();
        }

        [Fact]
        public void NameAskingRefusesAnEmptyNameSavesDjNameAndLoadsTheTutorialGig()
        {
            Game.Boot();
            Do("key Escape");
            Assert.Contains("ManagerText: Hey there, are you a Dj?", Screen);
            Next(3);
            // An empty name is refused silently: no reply line appears and no Next frame follows.
            Do("tap ConfirmButton", "wait 1.1");
            Assert.DoesNotContain("It is... DJ", Screen);
            Assert.DoesNotContain("NextButton", Screen);
            Do("type NameInput Bob", "tap ConfirmButton");
            Assert.Contains("NameText: DJ Bob", Screen);
            Assert.Contains("PlayerText: It is... DJ Bob!", Screen);
            // The saved name already includes the "DJ " prefix.
            Assert.Equal("DJ Bob", ES3.Load<PlayerData>("PlayerData").Name);
            Next();
            Assert.Contains("ManagerText: Alright DJ Bob. Let's go to the club", Screen);
            Next();
            Do("wait 5");
            // After the last line the tutorial gig scene loads, and the name stage is recorded as
            // complete.
            Assert.Equal(Constants.SceneIndexes.GigMode1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.True(Data.IsTutorialStageCompleted(Stage.NameAsking));
            Assert.Contains("ManagerText: Tap the record bag to open it", Screen);
        }

        [Fact]
        public void GigStageReactsToThePlayerThenEndsTutorialModeAndTheGigGoesOn()
        {
            BootWithStagesDone(Stage.NameAsking);
            // Gives the player the record at index 4 of the content list and places it in a bag,
            // so the gig has a second record of the same color to refuse.
            var blue = Game.Content.Records[4];
            Data.RewardRecord(blue);
            RecordBagSetup.Instance.InsertRecord(blue, 1, 0);
            Next(2);
            Do("wait 5");
            var gig = Singleton<GameController>.Instance;
            Assert.True(gig.TutorialMode);
            Do("tap RecordBag1");
            // The bag does not open until the pending line has been dismissed.
            Assert.DoesNotContain("Vinyl1", Screen);
            Next();
            Do("tap RecordBag1", "drag Vinyl1 LeftDeck", "wait 2.5");
            Assert.Contains("came to the dancefloor!", Screen);
            // Time is frozen while the manager talks about the first clubbers.
            Assert.Equal(0, Time.timeScale);
            Next(2);
            Do("tap RecordBag2", "drag Vinyl5 RightDeck");
            Assert.Contains("ManagerText: You are already playing a record of that color. Pick another one!", Screen);
            // A second record of the same color is refused and the right deck stays empty.
            Assert.Equal(Constants.SongState.Empty, gig.RightPlayerSongState);
            Next();
            Do("tap RecordBag1", "drag Vinyl2 RightDeck", "wait 2.5");
            Assert.Contains("we need to beat match it", Screen);
            Next(2);
            Do("tap Mixer", "wait 1.5");
            Assert.Contains("ManagerText: That hurt my ears!", Screen);
            Next();
            // Passing zero taps lets the prompt time out, which gives the "almost" line.
            TapOnTheBeat(0);
            Do("wait 1");
            Assert.Contains("ManagerText: You almost got it. Try again soon!", Screen);
            Next();
            // Four on-beat taps count as perfect sync.
            TapOnTheBeat(4);
            Assert.Contains("ManagerText: Great, the tracks are now in perfect sync!", Screen);
            Next(2);
            Do("tap Mixer");
            Assert.Contains("Tap the mixer again to push crossfader all the way", Screen);
            Next();
            Do("tap Mixer");
            Assert.Contains("You made a lot of clubbers happy", Screen);
            Assert.Contains("GigTime: 2:00", Screen);
            Next(4);
            // Tutorial mode ends and the Gig stage is recorded only after the four lines that
            // follow the result.
            Assert.False(gig.TutorialMode);
            Assert.True(Data.IsTutorialStageCompleted(Stage.Gig));
            Next();
            Do("wait 2");
            Assert.Null(Menu<TutorialMenu>.Instance);
            // The clock has moved from 2:00 into the 1:5x range, so the gig keeps running after
            // the tutorial menu closes.
            Assert.Contains("GigTime: 1:5", Screen);
        }

        [Fact]
        public void BackFromGigGivesTheAdvanceThenStoreBackFromStoreAndAdRunOnceEach()
        {
            BootWithStagesDone(Stage.NameAsking, Stage.Gig);
            Do("wait 2");
            Assert.Contains("ManagerText: Not bad, you can definitely spin", Screen);
            Next(2);
            // The advance brings the cash to 2000.
            Assert.Contains("CashText: 2000", Screen);
            Next(3);
            Do("wait 0.5");
            Assert.Contains("ManagerText: You should at least buy yellow & cyan records", Screen);
            Assert.Contains("StoreBackButton", Screen);
            Next();
            Do("tap StoreBackButton");
            Assert.Contains("ManagerText: Great! Now go play some gigs", Screen);
            Next();
            Assert.Contains("AdCar", Screen);
            // The ad stage shows the car with no Next frame and waits about eight seconds before
            // its line.
            Assert.DoesNotContain("NextButton", Screen);
            Do("wait 8");
            Assert.Contains("ManagerText: The ad-van just appeared!", Screen);
            Next();
            Assert.All(new[] { Stage.BackFromGig, Stage.Store, Stage.BackFromStore, Stage.Ad }, s => Assert.True(Data.IsTutorialStageCompleted(s)));

            // After the restart none of these stages replay, and the cash is still 2000, so the
            // advance is not paid twice.
            LeaveAndRestart();
            Do("wait 10", "tap StoreButton", "wait 1", "tap StoreBackButton", "wait 10");
            Assert.DoesNotContain("ManagerText", Screen);
            Assert.Contains("CashText: 2000", Screen);
        }

        [Fact]
        public void HomeInsightsAndClubStagesRunOnceEach()
        {
            BootWithStagesDone(Stage.NameAsking, Stage.Gig, Stage.BackFromGig, Stage.Store, Stage.BackFromStore, Stage.Ad);
            Do("tap HomeButton");
            Assert.Contains("I was in the neighbourhood", Screen);
            Next();
            // The home tutorial starts the collection scroll on its first page.
            Assert.Equal(0, The<ScrollSnap>().CurrentPage());
            Next(2);
            Do("tap BagSpot", "tap InfoButton");
            Assert.Contains("ManagerText: The insight windows shows you how the record affects the clubbers", Screen);
            Next(2);
            Do("tap InfoCloseButton", "tap HomeBackButton", "tap HomeBackButton", "tap Club1");
            Assert.Contains("ManagerText: Here's a list of the events the club is hosting", Screen);
            Next(3);
            Assert.All(new[] { Stage.Home, Stage.Insights, Stage.Club }, s => Assert.True(Data.IsTutorialStageCompleted(s)));

            // After the restart the insights and club lines stay hidden.
            LeaveAndRestart();
            Do("tap HomeButton", "tap BagSpot", "tap InfoButton", "wait 2");
            Assert.DoesNotContain("ManagerText", Screen);
            Do("tap InfoCloseButton", "tap HomeBackButton", "tap Club1", "wait 2");
            Assert.DoesNotContain("ManagerText", Screen);
        }

        [Fact]
        public void APlayerWhoLeftTheTutorialGigIsSentBackToIt()
        {
            BootWithStagesDone(Stage.NameAsking);
            Assert.Contains("ManagerText: Hey you! What happened last time?", Screen);
            Next(2);
            Do("wait 5");
            Assert.Contains("ManagerText: Tap the record bag to open it", Screen);
            Next();
            Do("tap PauseButton");
            // During the tutorial gig, the pause leaves the time scale at 1.
            Assert.Equal(1, Time.timeScale);
            Do("tap QuitButton", "tap QuitYesButton", "wait 3");
            // Quitting before the gig ends brings back the same greeting at the next start.
            Assert.Contains("ManagerText: Hey you! What happened last time?", Screen);
        }

        [Fact]
        public void EachStageWaitsForTheOneBeforeIt()
        {
            // Each case pairs the stages marked done with the line expected within ten seconds;
            // null means no manager line may show. With BackFromStore done but Store not, the ad
            // line still appears. With everything done except GigPrematureExit, nothing shows.
            var cases = new (Stage[] done, string line)[]
            {
                (new[] { Stage.NameAsking, Stage.Gig, Stage.BackFromGig }, null),
                (new[] { Stage.NameAsking, Stage.Gig, Stage.BackFromGig, Stage.BackFromStore }, "The ad-van just appeared!"),
                (System.Enum.GetValues<Stage>().Where(s => s != Stage.GigPrematureExit).ToArray(), null),
            };
            foreach (var (done, line) in cases)
            {
                // The setup runs again before each boot, so every case starts on its own.
                Game.Setup(SaveDir, 1);
                BootWithStagesDone(done);
                Do("wait 10");
                if (line == null) Assert.DoesNotContain("ManagerText", Screen);
                else Assert.Contains(line, Screen);
            }
        }
    }
}
