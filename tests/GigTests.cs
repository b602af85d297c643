/*
 * Plays gigs end to end on simulated time: a gig is booted past the tutorial and loading screen,
 * records are dragged from the bag onto the decks, and the tests read the GameController, music
 * controller, score system and dancers. ToBeat ties waits to the main deck's sample clock, so
 * tap-to-tempo taps land inside or outside the hit window on purpose. The tests cover dancers
 * pulled by colour and reach, deck sync by four taps, the cross-fader and its penalty, pause and
 * quit, and the end countdown with its pay and saved best.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Colors = Constants.RecordAndDancerColors;
using State = Constants.SongState;

namespace Tests
{
    /// <summary>The gig: start, play a record, mix, pause and quit, the end; and the rules they rest on.</summary>
    public class GigTests : GameTest
    {
        /// <summary>
        /// Each call looks the gig's singletons and dancers up again, so these shortcuts stay valid
        /// after a scene change.
        /// </summary>
        static GameController Gig => Singleton<GameController>.Instance;
        static Dancer[] Dancers => UnityEngine.Object.FindObjectsOfType<Dancer>();
        static int Score => Singleton<ScoreSystem>.Instance.RoundedScore;
        string Text(string name) => Player.Find(name).GetComponent<Text>().text;

        /// <summary>A player past the tutorial in a gig scene with its test gig, the loading screen gone.</summary>
        void StartGig(Constants.Scenes scene = Constants.Scenes.LocalPub)
        {
            BootWithTutorialDone();
            Game.BootGig(scene);
            Do("wait 2.5");
        }

        /// <summary>
        /// Opens the first bag and drops the named vinyl onto a deck or the mixer.
        /// </summary>
        void Play(string vinyl, string deck) => Do("tap RecordBag1", $"drag {vinyl} {deck}");

        /// <summary>Steps until the main deck's part reaches the beat as heard (its events come 0.1 s, a fifth of a beat, late).</summary>
        static void ToBeat(float beat, State part = State.Main)
        {
            // First waits until the main deck, left or right, is in the wanted part; then waits
            // until that deck's sample clock passes the beat.
            Until(() => (Gig.MainPlayer == Constants.MainPlayer.Left ? Gig.LeftPlayerSongState : Gig.RightPlayerSongState) == part);
            // For beat 8 the wait ends at 8.2 × SamplesPerBeat samples, the extra 0.2 beat
            // covering the 0.1 s the events lag.
            Until(() => Gig.GetMainPlayerKoreographer().GetMusicSampleTime() >= (beat + 0.2f) * Content.SamplesPerBeat);
        }

        [Fact]
        public void AGigStartsWithTheChosenGigTheSavedBagsAndItsDancers()
        {
            ES3.Save("UnlockTimers", new List<UnlockTimerData> { new UnlockTimerData { LevelId = 2, UnlockStarted = DateTime.Now.AddHours(-3) } });
            BootWithTutorialDone();
            // Records are put into the bags before the gig is chosen, so the vinyls listed below
            // come from the saved bags.
            Singleton<RecordBagSetup>.Instance.InsertRecord(Game.Content.Records[0], 1, 0); // as the home menu does
            Singleton<RecordBagSetup>.Instance.InsertRecord(Game.Content.Records[2], 1, 1);
            // The unlock timer saved above has run out, so Club1's second gig can be chosen.
            Do("wait 2", "tap Club1", "tap GigButton#2", "wait 2.1");
            var gig = The<GigInitials>().GigSetup;
            Assert.Equal("Thirsty Thursday", gig.GigName);
            // The loading text is still shown 2.1 seconds into the gig scene and is gone after 2.1
            // more.
            Assert.Contains("LoadingText: Loading...", Screen);
            Do("wait 2.1", "tap RecordBag1");
            Assert.DoesNotContain("LoadingText", Screen);
            Assert.Contains("Vinyl1 The Lemonades - Summer Again (Yellow) level: 0", Screen);
            Assert.Contains("Vinyl2 Aqua Circuit - Glass Floor (Cyan) level: 0", Screen);
            Do("tap RecordBag2");
            Assert.Contains("Vinyl3 Deep Harbour - Low Tide (Blue) level: 0", Screen);
            Assert.Contains("Vinyl4 Rosa Vox - Velvet Phone (Pink) level: 0", Screen);
            // The colour groups plus the random dancers give the dancer count; a colour may have
            // more than its group's amount because random dancers can share it, and no two dancers
            // share a spawn point.
            Assert.Equal(gig.DancersWithColors.Sum(d => d.Amount) + gig.RandomDancers, Dancers.Length);
            Assert.All(gig.DancersWithColors, d => Assert.True(Dancers.Count(x => x.DancerColor == d.Colors) >= d.Amount));
            Assert.All(Dancers, d => Assert.StartsWith("SpawnPoint", d.transform.parent.name));
            Assert.Equal(Dancers.Length, Dancers.Select(d => d.transform.parent).Distinct().Count());

            // After a restart the local pub scene is booted with Open Mic Monday, not the gig
            // chosen before.
            Restart();
            Game.BootGig(Constants.Scenes.LocalPub);
            Assert.Equal("Open Mic Monday", The<GigInitials>().GigSetup.GigName);
        }

        [Fact]
        public void ARecordPlaysItsPartsOnTheBeatAndPullsItsColourOntoTheFloor()
        {
            StartGig();
            Assert.DoesNotContain("Vinyl1", Screen);
            Do("tap RecordBag1");
            Assert.Contains("Vinyl1 Deep Harbour - Low Tide (Blue) level: 0", Screen);
            // Dropping the vinyl on the mixer plays nothing and leaves it in the bag.
            Do("drag Vinyl1 Mixer");
            Assert.Equal(State.Empty, Gig.LeftPlayerSongState);
            Assert.Contains("Vinyl1", Screen);
            Do("drag Vinyl1 LeftDeck");
            Assert.True(Gig.LeftVinylPlayer.GetComponent<Animator>().GetBool("PlayVinyl"));
            Assert.Equal(State.Intro, Gig.LeftPlayerSongState);
            // Starting a record puts a 30 s cooldown on it, and the gig clock starts counting down
            // from 1:59.
            Assert.Contains("Vinyl1Cooldown: 0:30", Screen);
            Assert.Contains("GigTime: 1:59", Screen);
            Assert.DoesNotContain("Vinyl1,", Screen);
            var pulse = The<BeatPulserScript>().GetComponent<Animator>();
            var bounce = The<DancingBar>().GetComponent<Animator>();
            Do("wait 0.5");
            // The triggers are cleared half a second in, so finding them set again half a second
            // later shows that the beat pulser and dancing bar fire again on later beats.
            pulse.ResetTrigger("Pulse");
            bounce.ResetTrigger("Bounce");
            Do("wait 0.5");
            Assert.True(pulse.GetBool("Pulse") && bounce.GetBool("Bounce"));
            var koreographer = Singleton<MusicController>.Instance.LeftKoreographer;
            // The waveform position must equal the deck's played fraction, sample time over sample
            // length, to two decimal places.
            Assert.Equal((float)koreographer.GetMusicSampleTime() / koreographer.GetMusicSampleLength(), Singleton<WaveformHandler>.Instance.LeftWavePosPercentage, 2);
            Assert.True(Player.Find("LeftWaveStrip").GetComponent<RectTransform>().anchoredPosition.x < -40);

            Do("wait 5");
            var blue = Dancers.Where(d => d.DancerColor == Colors.Blue).ToList();
            Assert.All(blue, d => Assert.Equal(Constants.DancerState.Dancing, d.DancerState));
            // Six seconds in, only blue dancers are dancing; the blue bar shows ten images and the
            // yellow bar one, and the clock has gone from 1:59 to 1:53.
            Assert.All(Dancers.Except(blue), d => Assert.Equal(Constants.DancerState.Waiting, d.DancerState));
            Assert.Equal(10, Player.Find("BlueDancingBar").GetComponentsInChildren<Image>().Length);
            Assert.Single(Player.Find("YellowDancingBar").GetComponentsInChildren<Image>());
            Assert.True(Score > 0);
            Assert.Equal("1:53", Text("GigTime"));
            Do("wait 5");
            // The record's parts follow in time: main by about 11 s, outro by about 19 s.
            Assert.Equal(State.Main, Gig.LeftPlayerSongState);
            Do("wait 8");
            Assert.Equal(State.Outro, Gig.LeftPlayerSongState);
            Do("wait 12");
            Assert.Equal(State.Outro, Gig.LeftPlayerSongState); // it plays on alone until another record is synced
            Assert.Equal("SmileyFull", Player.Find("Smileys1").GetComponent<Image>().sprite.name);
            Assert.Equal("SmileyEmpty", Player.Find("Smileys2").GetComponent<Image>().sprite.name);
            Assert.DoesNotContain("Vinyl1Cooldown", Screen);
            Do("tap RecordBag1");
            Assert.Contains("Vinyl1,", Screen);
        }

        [Fact]
        public void TappingFourBeatsSyncsTheDecksAndTheMixerCrossesOver()
        {
            StartGig();
            Play("Vinyl1", "LeftDeck");
            Do("wait 3");
            Play("Vinyl2", "RightDeck");
            // A second record on the other deck brings up the tap-to-tempo prompt.
            Assert.Contains("UpPrompt: Prepare for Tap To Tempo!", Screen);
            var score = Score;
            // Crossing to the middle before the decks are synced earns nothing for 1.5 s and sets
            // off the red shake and the mixer's flashing; 0.6 s later the fader snaps back to the
            // left, the flashing stops and scoring resumes.
            Do("tap Mixer", "wait 1.5");
            Assert.Equal(score, Score);
            Assert.Equal(Constants.CrossFaderState.Middle, Gig.CrossFaderState);
            Assert.True((bool)The<RedShakeScript>().Get("_animating"));
            Assert.NotNull(The<MixerObjectHandler>().GetComponent<ObjectFlasherScript>().Get("_flashing"));
            Do("wait 0.6");
            Assert.Equal(Constants.CrossFaderState.Left, Gig.CrossFaderState);
            Assert.Null(The<MixerObjectHandler>().GetComponent<ObjectFlasherScript>().Get("_flashing"));
            Do("wait 1");
            Assert.True(Score > score);

            var prompt = Player.Find("UpPrompt").GetComponent<Animator>();
            prompt.ResetTrigger("Show");
            ToBeat(4.5f);
            Assert.True(prompt.GetBool("Show")); // the prompt timed out, so it comes again on beat 4 of the main part
            // Taps on beats 8, 9, 10 and 11 count 1, 2 and 3 and then report success, after which
            // both decks play at the same sample.
            foreach (var (beat, shown) in new[] { (8, "1"), (9, "2"), (10, "3"), (11, "Success!") })
            {
                ToBeat(beat);
                Do("tap RightDeck");
                Assert.Equal(shown, Text("MiddlePrompt"));
            }
            var music = Singleton<MusicController>.Instance;
            Assert.True(Gig.PlayersSynced);
            Assert.Equal(music.LeftKoreographer.GetMusicSampleTime(), music.RightKoreographer.GetMusicSampleTime());

            var fader = The<CrossFaderHandler>().transform;
            // Once the decks are synced, the mixer steps from Left to Middle, Right and Middle
            // again, at local x 0, 0.3 and 0, each time switching the audio mixer to the snapshot
            // named Fader plus the state, such as FaderRight.
            foreach (var (state, x) in new[] { (Constants.CrossFaderState.Middle, 0f), (Constants.CrossFaderState.Right, 0.3f), (Constants.CrossFaderState.Middle, 0f) })
            {
                Do("tap Mixer");
                Assert.Equal(state, Gig.CrossFaderState);
                Assert.Equal(x, fader.localPosition.x);
                Assert.Equal("Fader" + state, music.FaderMiddleSnapshot.audioMixer.CurrentSnapshot.name);
            }
            // Yellow dancers walk to the floor after the fader has crossed.
            Assert.All(Dancers.Where(d => d.DancerColor == Colors.Yellow), d => Assert.Equal(Constants.DancerState.WalkingToFloor, d.DancerState));

            // When the left record ends, the right deck takes over as main deck in its main part,
            // and the left deck's stop animation is set.
            Until(() => Gig.LeftPlayerSongState == State.Empty);
            Assert.Equal(Constants.MainPlayer.Right, Gig.MainPlayer);
            Assert.Equal(State.Main, Gig.RightPlayerSongState);
            Assert.True(Gig.LeftVinylPlayer.GetComponent<Animator>().GetBool("StopVinyl"));
        }

        [Fact]
        public void PauseStopsTheGigAndQuittingCostsTheZeroSmileyRewards()
        {
            StartGig();
            Play("Vinyl1", "LeftDeck");
            Do("wait 2", "tap PauseButton");
            var source = Singleton<MusicController>.Instance.LeftKoreographer.GetComponent<AudioSource>();
            // The clock text and the deck's playing sample are read together and must not change
            // through two seconds of pause.
            var (clock, sample) = (Text("GigTime"), source.timeSamples);
            Do("wait 2");
            Assert.Contains("PauseTitle: Paused", Screen);
            Assert.Equal((clock, sample), (Text("GigTime"), source.timeSamples));
            Assert.False(source.isPlaying);
            Do("tap ContinueButton", "wait 1.1");
            Assert.NotEqual(clock, Text("GigTime"));
            // Continuing resumes both the clock and the music, and the beat pulser fires again
            // within 0.6 s.
            Assert.True(source.isPlaying && source.timeSamples > sample);
            var pulse = The<BeatPulserScript>().GetComponent<Animator>();
            pulse.ResetTrigger("Pulse");
            Do("wait 0.6");
            Assert.True(pulse.GetBool("Pulse"));

            var gig = Game.Content.Gigs[0];
            Do("tap PauseButton", "tap QuitButton");
            // The +#;-#;+0 format signs every value, so 50 shows as +50, -20 as -20 and 0 as +0; a
            // restart then finds the zero-smiley rewards added to the starting 1000 cash and 0
            // fame.
            Assert.Contains($"Consequences: Consequenses:\\nFame: {gig.FameFromStars[0]:+#;-#;+0}\\nCash: {gig.CashFromStars[0]:+#;-#;+0}", Screen);
            Do("tap QuitYesButton", "wait 3");
            Assert.Equal((int)Constants.Scenes.City, SceneManager.GetActiveScene().buildIndex);
            Restart();
            Do("wait 1");
            Assert.Contains("CashText: " + (1000 + gig.CashFromStars[0]), Screen);
            Assert.Contains("FameText: FAME " + gig.FameFromStars[0], Screen);
        }

        [Fact]
        public void TheGigEndsWithACountdownAndPaysItsSmileysCashAndFame()
        {
            StartGig();
            Play("Vinyl1", "LeftDeck");
            // From 112 seconds in, the next ten seconds are sampled every quarter second and a
            // prompt text is kept only when it differs from the one before, so the countdown from
            // 5 to 1 and the end message each appear once.
            Do("wait 112");
            var prompts = new List<string>();
            for (var i = 0; i < 40; i++)
            {
                Do("wait 0.25");
                if (prompts.LastOrDefault() != Text("UpPrompt")) prompts.Add(Text("UpPrompt"));
            }
            Assert.Equal(new[] { "", "5", "4", "3", "2", "1", "Gig End\nWell Played!" }, prompts);
            var score = Score;
            Do("wait 6");
            Assert.Equal(score, Score);
            var gig = Game.Content.Gigs[0];
            // Stars are the number of requirements the score meets, less one; the cash is the
            // integer score over 100 plus that star count's reward, so a score of 2350 that meets
            // two requirements gives 1 star and 23 + CashFromStars[1].
            var stars = gig.StarRequirements.Count(required => score >= required) - 1;
            var cash = score / 100 + gig.CashFromStars[stars];
            Assert.Contains($"Points: {score} Score +{score / 100}$", Screen);
            Assert.Contains($"Total: TOTAL {cash}$", Screen);
            Assert.Contains($"Fame: +{gig.FameFromStars[stars]} FAME points", Screen);
            var saved = The<GameDataHandler>().GetSavedGigData(gig);
            Assert.Equal((score, stars), (saved.Score, saved.Stars));

            Do("tap EndContinueButton", "wait 4");
            Assert.Contains("CashText: " + (1000 + cash), Screen);
            Assert.Contains("FameText: FAME " + gig.FameFromStars[stars], Screen);
            Do("tap Club1");
            // Back on the map the pay and fame have been added, and Club1 shows the stars won.
            Assert.Contains("SmileysText: " + stars, Screen);
        }

        [Fact]
        public void TheMixerAndTheDecksFollowTheGameControllersBranches()
        {
            StartGig();
            Do("tap Mixer");
            // Tapping the mixer with no record playing leaves no main deck and the fader in the
            // middle.
            Assert.Equal(Constants.MainPlayer.Idle, Gig.MainPlayer);
            Assert.Equal(Constants.CrossFaderState.Middle, Gig.CrossFaderState);
            Play("Vinyl1", "LeftDeck");
            Assert.Equal(Constants.CrossFaderState.Left, Gig.CrossFaderState);
            Do("wait 4", "tap Mixer");
            Assert.Equal(Constants.CrossFaderState.Middle, Gig.CrossFaderState); // alone on the decks: no penalty
            var score = Score;
            Do("wait 1");
            Assert.True(Score > score);
            Do("tap Mixer", "tap PauseButton", "tap Mixer", "tap ContinueButton");
            Assert.Equal(Constants.CrossFaderState.Left, Gig.CrossFaderState);

            Play("Vinyl2", "LeftDeck");
            // The left deck is busy, so the drop is refused: record 1 keeps playing and Vinyl2
            // gets no cooldown.
            Assert.Equal(1, Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record.RecordID);
            Assert.DoesNotContain("Vinyl2Cooldown", Screen);
            Do("tap Mixer", "drag Vinyl2 RightDeck"); // a record started while the fader is in the middle: penalty at once
            Assert.True((bool)The<RedShakeScript>().Get("_animating"));
            Do("tap Mixer");
            Assert.Equal(Constants.CrossFaderState.Middle, Gig.CrossFaderState);
            // The penalty ends about two seconds later, with the fader back on the left and the
            // shake stopped.
            Do("wait 2.1");
            Assert.Equal(Constants.CrossFaderState.Left, Gig.CrossFaderState);
            Assert.False((bool)The<RedShakeScript>().Get("_animating"));
        }

        [Fact]
        public void TapToTempoTakesTapsInsideTheHitWindowOnlyAndArmsAgainAfterAMiss()
        {
            StartGig();
            Play("Vinyl1", "LeftDeck");
            Do("wait 3");
            Play("Vinyl2", "RightDeck");
            Do("tap RightDeck");
            // A tap made before tap to tempo is armed counts nothing.
            Assert.Equal("", Text("MiddlePrompt"));
            ToBeat(8.2f);
            Do("tap RightDeck");
            // Beat 8.2 lies 0.2 beat after beat 8, inside the window, so the tap counts.
            Assert.Equal("1", Text("MiddlePrompt"));
            ToBeat(8.6f); // 0.4 beats before the next beat, out of the 0.3 beat window
            Do("tap RightDeck");
            Assert.Equal("Failed... \nPrepare to Try Again!", Text("MiddlePrompt"));
            var tapToTempo = Singleton<TapToTempoHandler>.Instance;
            // After a failure the handler arms itself again without any input.
            Until(() => tapToTempo.RightPlayerTapToTempoActivated);
            Until(() => !tapToTempo.RightPlayerTapToTempoActivated); // no tap: the missed beat fails it
            // By then the left record is in its outro, and four taps on time there still sync the
            // decks.
            Assert.Equal(State.Outro, Gig.LeftPlayerSongState);
            foreach (var beat in new[] { 8.2f, 9.2f, 10.2f, 11.2f })
            {
                ToBeat(beat, State.Outro);
                Do("tap RightDeck");
            }
            Assert.Equal("Success!", Text("MiddlePrompt"));
            Assert.True(Gig.PlayersSynced);
        }

        [Fact]
        public void ARecordPullsItsReachOfItsColourAndEachDancerAddsToTheScore()
        {
            SaveCopies((4, 2, 1));
            // Common club records get a reach of 2 for this test, and record 4 is saved at level 2
            // with one copy.
            Game.Content.RecordStats[Constants.RecordRarity.Common].Find(r => r.RecordType == Constants.RecordTypes.Club).Reach = 2;
            StartGig(Constants.Scenes.Club);
            // There are more cyan dancers than the reach can pull, so the reach alone limits how
            // many walk out.
            Assert.True(Dancers.Count(d => d.DancerColor == Colors.Cyan) > 4);
            Play("Vinyl4", "LeftDeck"); // a cyan club record, level 2: reach 2, and 1 more per level
            var pulled = Dancers.Where(d => d.DancerState == Constants.DancerState.WalkingToFloor).ToList();
            // At level 2 that gives 2 + 2 = 4 cyan dancers.
            Assert.Equal(4, pulled.Count);
            Assert.All(pulled, d => Assert.Equal(Colors.Cyan, d.DancerColor));
            Do("wait 6");
            var score = Score;
            Do("wait 10");
            var gig = The<GigInitials>().GigSetup;
            // The expected rate includes a factor exp(0.075 × 4) for the four dancers; at club 1,
            // level 1 it would be 10 × e^0.075 × e^0.3 ≈ 14.55 points a second, about 145.5 over
            // the ten seconds, with ±20 slack.
            var perSecond = 10 * gig.ClubId * Mathf.Exp(0.075f * gig.LevelId) * Mathf.Exp(0.075f * 4);
            Assert.InRange(Score - score, 10 * perSecond - 20, 10 * perSecond + 20);
            Assert.Contains("ScoreMultiplier: x1.5", Screen);
        }

        [Fact]
        public void AGigWithNobodyDancingScoresNothingPaysTheZeroSmileyRewardsAndKeepsTheBest()
        {
            // A best of 900 points and two stars is saved before the gig.
            ES3.Save("GigDatas", new List<GigData> { new GigData { ClubId = 1, GigId = 1, LevelId = 1, Score = 900, Stars = 2 } });
            StartGig();
            // No pink dancer is in the gig, so the pink record pulls nobody and the score stays 0.
            Assert.DoesNotContain(Dancers, d => d.DancerColor == Colors.Pink);
            Play("Vinyl3", "LeftDeck"); // pink
            Do("wait 130");
            Assert.Equal(0, Score);
            var gig = Game.Content.Gigs[0];
            Assert.Contains($"Total: TOTAL {gig.CashFromStars[0]}$", Screen);
            // The zero section of +#;-#;0 shows a zero fame reward as a plain 0, while other
            // values carry their sign.
            Assert.Contains($"Fame: {gig.FameFromStars[0]:+#;-#;0} FAME points", Screen);
            var saved = The<GameDataHandler>().GetSavedGigData(gig);
            // A lower score leaves the saved best of 900 points and two stars in place.
            Assert.Equal((900, 2), (saved.Score, saved.Stars));
        }
    }
}
