/*
 * Drives the city map through saved progress and taps: each test writes saves with ES3, boots past
 * the tutorial, steps simulated time with Do and then reads the rendered Screen text or live
 * objects. Saved fame, smileys and unlock timers decide which clubs and gigs open. A promo package
 * pays once its wait is over, and the ad car and drone pay after their videos and log ad events to
 * three analytics logs. Escape unwinds open menus one at a time before it quits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using Host;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The city: start, clubs and gig choice, promo package, ads, back.</summary>
    public class CityTests : GameTest
    {
        /// <summary>
        /// Turns each (club, gig, level, stars) tuple into a GigData and saves the list under the
        /// key gig results are read from, so a test can start with smileys already earned.
        /// </summary>
        static void SaveSmileys(params (int club, int gig, int level, int stars)[] gigs) =>
            ES3.Save("GigDatas", gigs.Select(g => new GigData { ClubId = g.club, GigId = g.gig, LevelId = g.level, Stars = g.stars }).ToList());

        /// <summary>Waits until the drone shows on the map, a minute at most.</summary>
        void WaitForDrone()
        {
            // Checks once per simulated second and stops as soon as the drone is on screen; the
            // test's own asserts catch a drone that never came.
            for (var i = 0; i < 60 && !Screen.Contains("AdDrone"); i++) Do("wait 1");
        }

        [Fact]
        public void StartShowsTheNewPlayerAndLoadsWhatWasSaved()
        {
            BootWithTutorialDone();
            Do("wait 1", "tap PromoPackageButton", "tap Club2");
            foreach (var shown in new[] { "NameText: DJ PlayerName", "FameText: FAME 0", "CashText: 1000", "GemsText: 0",
                         "Club2Info: Unlocks with 60 FAME", "PackageArrivalText: Arrives in:\\n15h 59min" })
            {
                Assert.Contains(shown, Screen);
            }
            Assert.DoesNotContain("Club1Info", Screen);
            Assert.DoesNotContain("PromoCash", Screen);
            Assert.DoesNotContain("ClubBackButton", Screen);
            // A new player owns records 1 to 4.
            Assert.Equal(new[] { 1, 2, 3, 4 }, The<GameDataHandler>().PlayerData.RecordIDs);

            // After 60 fame and 500 cash are saved and the game restarts on the same save folder,
            // the map must show 1000 + 500 = 1500 cash, Club2 must lose its 60-fame lock text, and
            // Club1 must show the gig's two stars.
            The<GameDataHandler>().SaveGig(60, 500, new GigData { ClubId = 1, GigId = 1, LevelId = 1, Stars = 2 });
            Restart();
            Do("wait 1");
            Assert.Contains("FameText: FAME 60", Screen);
            Assert.Contains("CashText: 1500", Screen);
            Assert.DoesNotContain("Club2Info", Screen);
            Do("tap Club1");
            Assert.Contains("SmileysText: 2", Screen);
        }

        [Fact]
        public void ClubShowsItsGigsAndAnOpenGigLoadsItsScene()
        {
            BootWithTutorialDone();
            Do("wait 1", "tap Club1");
            Assert.Contains("GigReward: 200", Screen);
            Assert.Contains("StarsNeeded: x 3", Screen);
            Assert.Contains("UnlockTimer: CLICK HERE TO START UNLOCKING!", Screen);
            // The colour is read before the third gig is tapped, so the assert can show that the
            // smileys text changes colour with the chosen gig.
            var smileys = Player.Find("SmileysText").GetComponent<Text>();
            var color = smileys.color;
            Do("tap GigButton#3");
            Assert.NotEqual(color, smileys.color);
            Do("tap GigButton#2");
            Assert.Contains("UnlockTimer: TIME TO UNLOCK: 1h 59min", Screen);
            // A bare GigButton taps the first gig, which is open, and two seconds later its scene
            // is active.
            Do("tap GigButton", "wait 2");
            Assert.Equal((int)Constants.Scenes.LocalPub, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal("Open Mic Monday", The<GigInitials>().GigSetup.GigName);
        }

        [Fact]
        public void FameOpensClubsSmileysAndTimeOpenGigs()
        {
            // Sixty fame opens Club2, three stars on the first gig fill its third smiley, and a
            // level 2 unlock timer started three hours ago is past the 1h 59min a fresh timer
            // shows, so the second gig opens.
            ES3.Save("PlayerData", new PlayerData { Fame = 60, RecordIDs = new List<int>() });
            SaveSmileys((1, 1, 1, 3));
            ES3.Save("UnlockTimers", new List<UnlockTimerData> { new UnlockTimerData { LevelId = 2, UnlockStarted = DateTime.Now.AddHours(-3) } });
            BootWithTutorialDone();
            Do("wait 1", "tap Club2");
            Assert.Contains("StarsNeeded: x 3", Screen);
            Do("key Escape", "tap Club1");
            Assert.Equal("SmileyFull", Player.Find("Smiley3").GetComponent<Image>().sprite.name);
            Assert.DoesNotContain("StarsNeeded", Screen);
            Assert.DoesNotContain("UnlockTimer", Screen);
            Do("tap GigButton#2", "wait 2");
            Assert.Equal("Thirsty Thursday", The<GigInitials>().GigSetup.GigName);
        }

        [Fact]
        public void ArrivedPromoPackageGrantsItsContentAndTheWaitStartsAgain()
        {
            // A package whose wait began 17 hours ago is past the 15h 59min a fresh player waits,
            // so it shows as ready to collect.
            ES3.Save("PromoPackage", DateTime.Now.AddHours(-17));
            BootWithTutorialDone();
            Do("wait 1");
            Assert.Contains("PackageArrivalText: TAP TO\\nCollect!", Screen);
            Do("tap PromoPackageButton", "wait 1", "tap PromoCloseButton", "key Escape");
            Assert.Contains("PromoCash: 780", Screen);
            Assert.Contains("PromoGems: 15", Screen);
            Do("wait 1", "tap PromoCloseButton", "wait 1");
            Assert.Contains("CashText: 1780", Screen);
            Assert.Contains("GemsText: 15", Screen);
            // Besides cash and gems, the package grants six record copies in all.
            Assert.Equal(6, The<GameDataHandler>().UpgradeDatas.Sum(u => u.OwnedCopies));
            Assert.Contains("PackageArrivalText: Arrives in:\\n15h 59min", Screen);
            Assert.DoesNotContain("PromoPackageButton", Screen);
        }

        [Fact]
        public void AdCarAndDronePayAfterTheirVideos()
        {
            // The four saved gigs hold 3 + 3 + 3 + 2 = 11 stars, the multiplier the ad reward
            // pattern then shows.
            SaveSmileys((1, 1, 1, 3), (1, 2, 2, 3), (1, 3, 3, 3), (2, 1, 4, 2));
            // A 100 percent offer chance makes the ad car come up without fail.
            Game.Content.AdOfferChancePercentage = 100;
            // The three event logs are cleared so that only this test's events are counted at the
            // end.
            AnalyticsEvent.SentEvents.Clear();
            FirebaseAnalytics.LoggedEvents.Clear();
            FB.LoggedEvents.Clear();
            BootWithTutorialDone();
            Do("wait 1");
            Assert.Contains("AdCarReward: 275$", Screen);
            Assert.DoesNotContain("AdDrone", Screen);
            Do("tap AdCar");
            Assert.Contains("AdRewardPattern: x 11 =", Screen);
            Assert.Contains("AdRewardAmount: 275", Screen);
            Do("tap AdYesButton");
            Assert.Contains("CashText: 1275", Screen);
            Assert.DoesNotContain("AdCar", Screen);

            WaitForDrone();
            Do("tap AdDrone");
            Assert.Contains("AdRewardAmount: 10", Screen);
            Do("tap AdYesButton");
            Assert.Contains("GemsText: 10", Screen);
            Assert.DoesNotContain("AdDrone", Screen);
            foreach (var sent in new[] { AnalyticsEvent.SentEvents.Select(e => e.Name), FirebaseAnalytics.LoggedEvents.Select(e => e.Name), FB.LoggedEvents.Select(e => e.Name) })
            {
                // Both ads together leave four events with the ad_ prefix in each of the three
                // logs.
                Assert.Equal(4, sent.Count(name => name.StartsWith("ad_")));
            }
        }

        [Fact]
        public void DroneWaitsForTheCarAndFliesOutAfterItsFlight()
        {
            Game.Content.AdOfferChancePercentage = 100;
            BootWithTutorialDone();
            // With no saved smileys the car offers 200$, and the drone shows only after the car's
            // video has been watched.
            Do("wait 60");
            Assert.Contains("AdCarReward: 200$", Screen);
            Assert.DoesNotContain("AdDrone", Screen);
            Do("tap AdCar", "tap AdYesButton");
            WaitForDrone();
            // Fourteen seconds later the drone is still flying; two seconds after that it has
            // left.
            Do("wait 14");
            Assert.Contains("AdDrone", Screen);
            Do("wait 2");
            Assert.DoesNotContain("AdDrone", Screen);
        }

        [Fact]
        public void EscapeClosesTheTopMenuAndQuitsOnTheMap()
        {
            Game.Content.AdOfferChancePercentage = 100;
            BootWithTutorialDone();
            // After Escape the buy prompt is still on screen, so it is closed with its own button.
            Do("wait 1", "tap StoreButton", "tap StoreItem", "key Escape");
            Assert.Contains("BuyNoButton", Screen);
            // Each Escape closes only the topmost menu: the info panel goes, but the home screen
            // behind it stays.
            Do("tap BuyNoButton", "key Escape", "tap HomeButton", "tap BagSpot", "tap InfoButton", "key Escape");
            Assert.DoesNotContain("InfoCloseButton", Screen);
            Assert.Contains("HomeBackButton", Screen);
            Do("key Escape", "tap Club1", "key Escape", "tap AdCar", "key Escape");
            Assert.DoesNotContain("AdYesButton", Screen);
            Assert.Contains("StoreButton", Screen);
            // Quit is requested only by the Escape pressed on the bare map, after the ad offer has
            // been closed.
            Assert.False(Engine.QuitRequested);
            Do("key Escape");
            Assert.True(Engine.QuitRequested);
        }
    }
}
