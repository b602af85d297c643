// The gig scenes (build index 1 local pub, 2 club) as their Unity scene file would hold them: camera, the gig's
// controllers with their inspector values, the decks, mixer and crossfader, the record bags with the record
// prefab, the clubbers and the dance floor, the HUD (waveforms, beat info, dancing bars, score, smileys) and
// the menus. Objects the player touches have plain names: LeftDeck, RightDeck, Mixer, RecordBag1, RecordBag2,
// Vinyl1..VinylN (the records in the bags, bag 1 first), PauseButton and the menu buttons.
using System.Collections.Generic;
using System.Linq;
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static class GigScene
    {
        static readonly Constants.RecordAndDancerColors[] Colors =
            (Constants.RecordAndDancerColors[])System.Enum.GetValues(typeof(Constants.RecordAndDancerColors));

        public static void Build(Content content, Constants.Scenes scene)
        {
            // Builds the shared services only when no GameDataHandler exists yet. A gig loaded
            // after a scene that already made them reuses those services instead of making a
            // second set.
            if (!Singleton<GameDataHandler>.Instance) Services.Build(content);

            // Created first so that their Start runs first: the menu manager opens the gig UI before a tutorial.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 8, -10);
            new GameObject("EventSystem", typeof(EventSystem));
            // Registers the four menu prefabs the menu manager can open during a gig: the gig UI,
            // pause, ending and the tutorial menu built by CityScene. The camera, event system and
            // this manager are made before the rest of the scene, as the comment above requires.
            new GameObject("MenuManager", typeof(Canvas), typeof(MenuManager)).GetComponent<MenuManager>().MenuPrefabs =
                new List<Menu> { GigUiMenuPrefab(), PauseMenuPrefab(), EndingMenuPrefab(), CityScene.TutorialMenuPrefab() };

            Music();
            // Picks the gig whose ClubId equals this scene's build index, falling back to
            // content.TestGig when none matches. For example, the club scene (index 2) takes the
            // first gig with ClubId 2.
            new GameObject("GigInitials", typeof(GigInitials)).GetComponent<GigInitials>()
                .Set("_gigSetupTest", content.Gigs.Find(g => g.ClubId == (int)scene) ?? content.TestGig);
            // The two decks stand at x = -3 and x = 3, mirrored about the mixer at the origin.
            var leftDeck = Deck(content, "LeftDeck", Constants.LeftRight.Left, -3);
            var rightDeck = Deck(content, "RightDeck", Constants.LeftRight.Right, 3);
            var mixer = Flashing(content, new GameObject("Mixer", typeof(MeshRenderer), typeof(MixerObjectHandler)));
            // The crossfader is a child of the mixer and gets its own flashing material. Its three
            // fader positions are -0.3 (left), 0 (middle) and 0.3 (right), in the crossfader's
            // local space.
            Flashing(content, mixer.Child("CrossFader", typeof(MeshRenderer), typeof(CrossFaderHandler))).GetComponent<CrossFaderHandler>()
                .Set("_faderLeftPosition", -0.3f).Set("_faderRightPosition", 0.3f).Set("_faderMiddlePosition", 0f);
            var bags = RecordBags(content);
            // The club gets 28 dancer spawn points; any other gig scene, such as the local pub,
            // gets 16.
            Dancers(content, scene == Constants.Scenes.Club ? 28 : 16);
            Hud();
            new GameObject("TapToTempoHandler", typeof(TapToTempoHandler));
            new GameObject("ScoreSystem", typeof(ScoreSystem));
            // GameController is made after the decks, bags, dancers and HUD. Its Start then finds
            // all of them, and it is handed the two deck handlers directly.
            var game = new GameObject("GameController", typeof(GameController)).GetComponent<GameController>();
            game.LeftVinylPlayer = leftDeck;
            game.RightVinylPlayer = rightDeck;
            // Added last, to the same object that holds the RecordBagHandler, so its Start can
            // name the records that GameController's Start spawns into the bags.
            bags.AddComponent<RecordNames>();
        }

        /// <summary>The host's part, not the scene's: names the records GameController spawns into the bags
        /// (its Start runs after GameController's) so that typed lines can drag them.</summary>
        sealed class RecordNames : MonoBehaviour
        {
            void Start()
            {
                var number = 0;
                // Passing true includes inactive records. GetComponentsInChildren walks the
                // hierarchy in order, so bag 1's records come before bag 2's, matching the
                // Vinyl1..VinylN order in the header.
                foreach (var record in GetComponentsInChildren<RecordController>(true))
                {
                    // The vinyl is the record's first child, as RecordPrefab builds it. The vinyl,
                    // not the record root, carries the draggable name.
                    var vinyl = record.transform.GetChild(0);
                    // A slot with no record data is named EmptySlot and does not advance the
                    // counter. So filled, empty, filled gives Vinyl1, EmptySlot, Vinyl2.
                    if (record.RecordData == null)
                    {
                        vinyl.name = "EmptySlot";
                        continue;
                    }
                    // The counter is incremented before use, so numbering starts at Vinyl1.
                    var name = "Vinyl" + ++number;
                    var data = record.RecordData.Record;
                    vinyl.name = name;
                    ((Text)record.Get("_levelNumberText")).name = $"{name} {data.Artist} - {data.SongName} ({data.RecordAndDancerColor}) level";
                    ((Text)record.Get("_timerText")).name = name + "Cooldown";
                }
            }
        }

        static void Music()
        {
            // The music player prefab carries an AudioSource, a Koreographer and a
            // SimpleMusicPlayer. The MusicController is given this prefab rather than a live
            // player.
            var player = Engine.CreatePrefab("MusicPlayer");
            player.AddComponent<AudioSource>();
            player.AddComponent<Koreographer>();
            player.AddComponent<SimpleMusicPlayer>();
            // One mixer provides both deck groups and the four snapshots: the three fader
            // positions plus the gig end.
            var mixer = new AudioMixer("GigMixer");
            var music = new GameObject("MusicController", typeof(MusicController)).GetComponent<MusicController>();
            music.MusicPlayerPrefab = player;
            music.RightPlayerAudioMixerGroup = mixer.AddGroup("RightPlayer");
            music.LeftPlayerAudioMixerGroup = mixer.AddGroup("LeftPlayer");
            music.FaderRightSnapshot = mixer.AddSnapshot("FaderRight");
            music.FaderLeftSnapshot = mixer.AddSnapshot("FaderLeft");
            music.FaderMiddleSnapshot = mixer.AddSnapshot("FaderMiddle");
            music.GigEndSnapshot = mixer.AddSnapshot("GigEnd");
            // Crossfader moves blend the snapshots over 0.2 s. The gig-end blend uses
            // Constants.GigEndFadeSeconds.
            music.Set("_crossFaderTransitionTime", 0.2f).Set("_gigEndTransitionTime", Constants.GigEndFadeSeconds);
        }

        /// <summary>Gives the object its own material and an ObjectFlasherScript (which flashes its renderer).</summary>
        static GameObject Flashing(Content content, GameObject go)
        {
            // Each flashing object gets its own copy of BlankMaterial. Changing its colour
            // therefore leaves every other object that shares BlankMaterial unchanged.
            go.GetComponent<Renderer>().material = new Material(content.BlankMaterial);
            go.AddComponent<ObjectFlasherScript>();
            return go;
        }

        static VinylPlayerHandler Deck(Content content, string name, Constants.LeftRight side, float x)
        {
            // The deck body flashes, so it gets a copied material. The vinyl mesh below keeps the
            // shared BlankMaterial.
            var deck = Flashing(content, new GameObject(name, typeof(MeshRenderer), typeof(VinylPlayerHandler)));
            deck.transform.position = new Vector3(x, 0, 0);
            // The tap-to-tempo canvas sits under the deck and is handed to the handler as
            // _tapToTempoCanvas. Its indicator shows the fixed prompt text.
            var tapToTempo = deck.Child(name + "TapToTempo", typeof(Canvas));
            tapToTempo.Child(name + "TapIndicator", typeof(Image), typeof(TTTIndicatorScript)).Child<Text>(name + "TapText").text = "TAP 4x ON THE BEAT";
            var handler = deck.GetComponent<VinylPlayerHandler>();
            handler.VinylMeshRenderer = deck.Child<MeshRenderer>(name + "Vinyl");
            handler.VinylMeshRenderer.sharedMaterial = content.BlankMaterial;
            // Set returns the component it was called on. That lets the field assignments chain
            // and the deck handler be returned in one expression.
            return handler.Set("_playerSide", side).Set("_tapToTempoCanvas", tapToTempo);
        }

        static GameObject RecordBags(Content content)
        {
            // The bag group sits at z = -3, in front of the decks.
            var bags = new GameObject("RecordBags", typeof(RecordBagHandler));
            bags.transform.position = new Vector3(0, 0, -3);
            var spawnPoints = new Transform[2];
            for (var i = 0; i < 2; i++)
            {
                // Bag i gets _bagIndex i (0 and 1) and sits at local x -5 or 5. Its "Records"
                // child becomes the spawn point for the records of that bag.
                var bag = Flashing(content, bags.Child("RecordBag" + (i + 1), typeof(MeshRenderer), typeof(RecordBag)));
                bag.GetComponent<RecordBag>().Set("_bagIndex", i);
                bag.transform.localPosition = new Vector3(i == 0 ? -5 : 5, 0, 0);
                spawnPoints[i] = bag.Child("Records").transform;
            }
            var flyInSpots = new List<Transform>();
            // Four fly-in spots at local y 1, with x = -3 + 2i: -3, -1, 1 and 3.
            for (var i = 0; i < 4; i++)
            {
                flyInSpots.Add(bags.Child("FlyInSpot" + (i + 1)).transform);
                flyInSpots[i].localPosition = new Vector3(-3 + 2 * i, 1, 0);
            }
            // The record prefab is built once here. Each spent record is kept back for 30 s
            // through _recordCooldownSeconds.
            bags.GetComponent<RecordBagHandler>().Set("_redordPrefab", RecordPrefab(content)).Set("_spawnpoints", spawnPoints)
                .Set("_flyInSpots", flyInSpots).Set("_recordCooldownSeconds", 30f);
            return bags;
        }

        /// <summary>A record: label (the root), vinyl (first child, dragged), info with its level, cooldown timer.</summary>
        static GameObject RecordPrefab(Content content)
        {
            var record = Engine.CreatePrefab("Record");
            record.AddComponent<MeshRenderer>().sharedMaterial = content.BlankMaterial;
            var controller = record.AddComponent<RecordController>();
            var vinyl = record.Child("Vinyl", typeof(MeshRenderer), typeof(VinylHandler));
            vinyl.GetComponent<MeshRenderer>().sharedMaterial = content.BlankMaterial;
            vinyl.GetComponent<Collider2D>().enabled = false; // on when its bag opens and the vinyl slides out
            // The info part holds the level text, its badge and the type icon. The timer is a
            // separate child of the record.
            var info = record.Child("Info");
            var canvas = info.Child("InfoCanvas", typeof(Canvas));
            var level = canvas.Child("Level", typeof(Text), typeof(NicerOutline), typeof(BestFitOutline));
            var badge = canvas.Child("LevelBadge", typeof(Image), typeof(NicerOutline), typeof(BestFitOutline));
            var timer = record.Child("Timer", typeof(Canvas), typeof(Image), typeof(NicerOutline));
            var timerText = timer.Child("TimerText", typeof(Text), typeof(NicerOutline));
            // The cooldown timer starts hidden.
            timer.SetActive(false);
            // Fills the record controller's fields by name: info and timer parents, the texts with
            // their outlines and shadows, the club and radio icon sprites, and the icon renderer.
            // RecordNames later reads _levelNumberText and _timerText back through Get.
            controller.Set("_infoParent", info).Set("_canvasGameObject", canvas).Set("_timerParent", timer)
                .Set("_timerText", timerText.GetComponent<Text>()).Set("_timerImageOutline", timer.GetComponent<NicerOutline>())
                .Set("_timerTextOutline", timerText.GetComponent<NicerOutline>())
                .Set("_levelNumberText", level.GetComponent<Text>()).Set("_levelNumberOutline", level.GetComponent<NicerOutline>())
                .Set("_levelNumberShadow", level.GetComponent<BestFitOutline>()).Set("_levelTextOutline", badge.GetComponent<NicerOutline>())
                .Set("_levelTextShadow", badge.GetComponent<BestFitOutline>())
                .Set("_clubRecordSprite", CityScene.Art("ClubRecordIcon")).Set("_radioRecordSprite", CityScene.Art("RadioRecordIcon"))
                .Set("_recordIconSpriteRenderer", info.Child<SpriteRenderer>("TypeIcon"));
            return record;
        }

        /// <summary>The clubbers: spawn points along the walls, the dancer prefab and its models, and the dance floor
        /// with one group position per colour.</summary>
        static void Dancers(Content content, int spawnPoints)
        {
            var controller = new GameObject("DancerController", typeof(DancerController)).GetComponent<DancerController>();
            var spawnParent = controller.gameObject.Child("DancerSpawnPoints");
            for (var i = 0; i < spawnPoints; i++)
            {
                // Spawn points are spread evenly on an ellipse around (0, 0, 10), where the dance
                // floor stands. With 16 points, point 1 (angle 0) sits at (0, 0, 18) and point 5
                // (angle π/2) at (10, 0, 10).
                var angle = i * 2 * Mathf.PI / spawnPoints;
                spawnParent.Child("SpawnPoint" + (i + 1)).transform.position = new Vector3(10 * Mathf.Sin(angle), 0, 10 + 8 * Mathf.Cos(angle));
            }
            // One 4×4 texture per colour, named after the colour plus "Outfit". All three dancer
            // models share the same list.
            var textures = Colors.Select(c => (Texture)new Texture2D(4, 4) { name = c + "Outfit" }).ToList();
            // Three dancer model prefabs, DancerModel1..3. Each has an Animator, an animation
            // event receiver and a body mesh.
            for (var i = 1; i <= 3; i++)
            {
                var model = Engine.CreatePrefab("DancerModel" + i);
                model.AddComponent<Animator>();
                model.AddComponent<DancerAnimationEventReceiver>();
                model.Child<SkinnedMeshRenderer>("Body").sharedMaterial = content.BlankMaterial;
                controller.DancerModels.Add(new DancerController.DancerModel { DancerObject = model, ColorTextures = textures });
            }

            var dancer = Engine.CreatePrefab("Dancer");
            dancer.AddComponent<MeshRenderer>().sharedMaterial = content.BlankMaterial;
            // The NavMeshAgent is added but left disabled on the prefab.
            dancer.AddComponent<NavMeshAgent>().enabled = false;
            var meter = dancer.Child("DanceOMeter", typeof(Canvas), typeof(CameraFacingBillboardScript));
            // The dance meter floats 2.2 units above the dancer and turns to face the camera.
            meter.transform.localPosition = new Vector3(0, 2.2f, 0);
            var slider = meter.Child<Slider>("DanceOMeterSlider");
            // The meter slider runs up to 100. Its fill image is wired as fillRect so the slider
            // can size it.
            slider.maxValue = 100;
            var fill = slider.gameObject.Child<Image>("Fill");
            slider.fillRect = (RectTransform)fill.transform;
            var arrow = meter.Child<Image>("DirectionArrow");
            // The direction arrow starts hidden.
            arrow.enabled = false;
            dancer.AddComponent<Dancer>().Set("_uiDanceOMeter", slider).Set("_uiDanceOMeterBackgroundImage", slider.gameObject.Child<Image>("Background"))
                .Set("_uiDanceOMeterFillImage", fill).Set("_directionArrowImage", arrow);
            controller.Set("_dancerSpawnPointParent", spawnParent).Set("_prefabDancer", dancer);

            var floor = new GameObject("Dancefloor", typeof(DancefloorHandler));
            floor.transform.position = new Vector3(0, 0, 10);
            var groups = floor.Child("GroupPositions");
            // One group position per colour, on a circle of radius 3 around the floor centre at an
            // angle of the colour's value times π/2. A colour with value 0 sits at local (0, 0,
            // 3), and one with value 1 at (3, 0, 0).
            foreach (var color in Colors)
            {
                var angle = (int)color * Mathf.PI / 2;
                groups.Child(color + "Group").transform.localPosition = new Vector3(3 * Mathf.Sin(angle), 0, 3 * Mathf.Cos(angle));
            }
            // Dancers gathering at a group position are spaced using a radius of 1.2.
            floor.GetComponent<DancefloorHandler>().Set("_groupPositionsParent", groups).Set("_dancerRadius", 1.2f);
        }

        /// <summary>The gig's screen canvas: time, score (red shake), prompts, smileys, dancing bars, waveforms, beat info.</summary>
        static void Hud()
        {
            var hud = new GameObject("GigHud", typeof(Canvas), typeof(GigUiHandler));
            var scorePanel = hud.Child<Image>("ScorePanel");
            var score = scorePanel.gameObject.Child<Text>("Score");
            // The red shake acts on both the score text and its panel, so both are wired into the
            // script.
            var shake = score.gameObject.AddComponent<RedShakeScript>();
            shake.TextToUse = score;
            shake.ImageToUseTransform = (RectTransform)scorePanel.transform;
            var up = hud.Child("UpPrompt", typeof(Text), typeof(Animator));
            var middle = hud.Child("MiddlePrompt", typeof(Text), typeof(Animator));
            hud.GetComponent<GigUiHandler>().Set("_gigTimeText", hud.Child<Text>("GigTime")).Set("_gigScoreText", score)
                .Set("_upPromptText", up.GetComponent<Text>()).Set("_upPromptAnimator", up.GetComponent<Animator>())
                .Set("_middlePromptText", middle.GetComponent<Text>()).Set("_middlePromptAnimator", middle.GetComponent<Animator>())
                .Set("_scoreMultiplierText", hud.Child<Text>("ScoreMultiplier")).Set("_scoringRedShake", shake);
            // The HUD smileys handler gets its own SmileysHandler on a "Smileys" child. Its three
            // images are therefore Smileys1..Smileys3.
            var smileys = hud.Child<GigSmileysHandler>("GigSmileys");
            smileys.Set("_smileysHandler", Smileys(smileys.gameObject.Child("Smileys")));

            var bars = hud.Child("DancingBars", typeof(DancingBarHandler));
            // One dancing bar per colour, in enum order. Each bar has ten segment images below a
            // vertical layout.
            bars.GetComponent<DancingBarHandler>().Set("_dancingBars", Colors.Select(color =>
            {
                var bar = bars.Child(color + "DancingBar", typeof(VerticalLayoutGroup), typeof(LayoutGroupToggler), typeof(Animator), typeof(DancingBar));
                for (var i = 1; i <= 10; i++) bar.Child<Image>(color + "BarSegment" + i);
                return bar.GetComponent<DancingBar>();
            }).ToList());

            var waves = hud.Child("Waveforms", typeof(WaveformHandler)).GetComponent<WaveformHandler>();
            // Left and right each get a strip of four waveforms, each 400 by 100 with four line
            // images. The strip and list fields are named from the side, such as
            // _leftWaveRectTransform and _leftWaveforms.
            foreach (var side in new[] { "Left", "Right" })
            {
                var strip = waves.gameObject.Child(side + "WaveStrip", typeof(HorizontalLayoutGroup));
                var waveforms = Enumerable.Range(1, 4).Select(i =>
                {
                    var waveform = strip.Child(side + "Waveform" + i, typeof(HorizontalLayoutGroup), typeof(LayoutElement), typeof(SingleWaveform));
                    ((RectTransform)waveform.transform).sizeDelta = new Vector2(400, 100);
                    waveform.GetComponent<LayoutElement>().minWidth = 400;
                    waveform.GetComponent<SingleWaveform>().Set("_turnOfLayout", true)
                        .Set("_lineImages", Enumerable.Range(1, 4).Select(l => waveform.Child<Image>("Line" + l)).ToArray());
                    return (RectTransform)waveform.transform;
                }).ToList();
                waves.Set($"_{side.ToLower()}WaveRectTransform", strip.transform).Set($"_{side.ToLower()}Waveforms", waveforms);
            }

            var info = hud.Child("InfoWaves", typeof(HorizontalLayoutGroup), typeof(InfoWaveHandler));
            // Three info waves of 16 beats each. Every beat's indicator and line images start
            // disabled.
            var infoWaves = Enumerable.Range(1, 3).Select(w =>
            {
                var wave = info.Child("InfoWave" + w, typeof(HorizontalLayoutGroup), typeof(LayoutElement), typeof(InfoWave));
                wave.GetComponent<LayoutElement>().minWidth = 400;
                for (var b = 1; b <= 16; b++)
                {
                    var beat = wave.Child("InfoBeat" + b, typeof(InfoBeatScript));
                    var indicator = beat.Child<Image>("Indicator");
                    var line = beat.Child<Image>("Line");
                    indicator.enabled = line.enabled = false;
                    beat.GetComponent<InfoBeatScript>().Set("_indicatorImage", indicator).Set("_indicatorLine", line);
                }
                return wave.GetComponent<InfoWave>().Set("_turnOfLayout", true);
            }).ToArray();
            // Each sprite pair is given as the unlit sprite followed by the lit one.
            info.GetComponent<InfoWaveHandler>().Set("_infoWaves", infoWaves)
                .Set("_tapToTempoSprites", new[] { CityScene.Art("TapIcon"), CityScene.Art("TapIconLit") })
                .Set("_crossFaderSpritesFromRight", new[] { CityScene.Art("FaderFromRight"), CityScene.Art("FaderFromRightLit") })
                .Set("_crossFaderSpritesFromLeft", new[] { CityScene.Art("FaderFromLeft"), CityScene.Art("FaderFromLeftLit") });
        }

        /// <summary>
        /// The three smiley images are named after the parent plus 1..3. Under the HUD that gives
        /// Smileys1..Smileys3, and under the ending menu EndSmileys1..EndSmileys3.
        /// </summary>
        static SmileysHandler Smileys(GameObject parent) =>
            parent.AddComponent<SmileysHandler>().Set("_emptySmiley", CityScene.Art("SmileyEmpty")).Set("_fullSmiley", CityScene.Art("SmileyFull"))
                .Set("_smileys", Enumerable.Range(1, 3).Select(i => parent.Child<Image>(parent.name + i)).ToArray());

        static Menu GigUiMenuPrefab()
        {
            var menu = Engine.CreatePrefab("GigUiMenu").AddComponent<GigUiMenu>();
            // The pause button calls PauseClicked on this menu.
            CityScene.Tap(menu.gameObject, "PauseButton", menu.PauseClicked);
            // Made when the menu manager opens this menu at its Start, after EventManager's Start made the event table.
            menu.gameObject.Child("BeatPulser", typeof(Image), typeof(Animator), typeof(BeatPulserScript));
            return menu;
        }

        static Menu PauseMenuPrefab()
        {
            var prefab = Engine.CreatePrefab("GigPauseMenu");
            var menu = prefab.AddComponent<GigPauseMenu>();
            menu.DisableMenusUnderneath = false;
            prefab.Child<Text>("PauseTitle").text = "Paused";
            CityScene.Tap(prefab, "ContinueButton", menu.ContinueButtonClicked);
            CityScene.Tap(prefab, "QuitButton", menu.QuitGigButtonClicked);
            // The quit dialog holds the yes and no buttons and the consequences text. It stays
            // hidden until it is needed.
            var dialog = prefab.Child("QuitDialog", typeof(Image));
            CityScene.Tap(dialog, "QuitYesButton", menu.DialogYesButtonClicked);
            CityScene.Tap(dialog, "QuitNoButton", menu.DialogNoButtonClicked);
            dialog.SetActive(false);
            return menu.Set("_confirmationDialog", dialog).Set("_conseText", dialog.Child<Text>("Consequences"));
        }

        static Menu EndingMenuPrefab()
        {
            var prefab = Engine.CreatePrefab("GigEndingMenu");
            var group = prefab.AddComponent<CanvasGroup>();
            var menu = prefab.AddComponent<GigEndingMenu>();
            // Makes a text child and disables it before the menu uses it. Points, Total and Fame
            // start hidden this way.
            Text Hidden(GameObject parent, string name)
            {
                var text = parent.Child<Text>(name);
                text.enabled = false;
                return text;
            }
            var smileys = prefab.Child("EndSmileys");
            var manager = prefab.Child("Manager", typeof(Image));
            var bubble = manager.Child("ManagerBubble", typeof(Image));
            // The four manager speeches go to the ending menu as _managerSpeeches, in the order
            // shown.
            menu.Set("_canvasGroup", group).Set("_pointsText", Hidden(prefab, "Points")).Set("_smileysParent", smileys)
                .Set("_smileysHandler", Smileys(smileys)).Set("_smileysText", smileys.Child<Text>("SmileysCash"))
                .Set("_totalText", Hidden(prefab, "Total")).Set("_fameText", Hidden(prefab, "Fame"))
                .Set("_managerParent", manager).Set("_bubbleParent", bubble).Set("_speechText", bubble.Child<Text>("ManagerSpeech"))
                .Set("_managerSpeeches", new[]
                {
                    "The crowd wasn't feeling it. Next time keep the floor full!",
                    "Not bad! Mix the colours the crowd wears and they'll stay.",
                    "Great set, the owner wants you back!",
                    "Legendary! The whole club was dancing!"
                });
            // The end smileys and the manager's bubble start inactive.
            smileys.SetActive(false);
            bubble.SetActive(false);
            CityScene.Tap(prefab, "EndContinueButton", menu.ContinueClicked);
            return menu;
        }
    }
}
