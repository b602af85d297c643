/*
 * Boots the third-party example scenes and the game's small scene scripts, then checks what they
 * do on screen and in component state. The Facebook menus log an app event and answer link and
 * token requests. The UI Extensions scenes fill and drive their scroll views, menu, soft mask and
 * pages. A material factory caches one material per shader, and the small scripts run both in
 * their example scene and inside the city and gig scenes.
 */
using System;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using Host;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>The third-party example scenes and the small scene scripts.</summary>
    public class ExampleTests : GameTest
    {
        [Fact]
        public void FacebookMenusLogTheAppEventAndAnswerTheLinkAndTokenRequests()
        {
            // The event this button logs is read as the last entry of FB.LoggedEvents.
            Examples.Boot("fb-appevents");
            Do("tap Log FB App Event");
            var logged = FB.LoggedEvents.Last();
            Assert.Equal("fb_mobile_achievement_unlocked", logged.Name);
            Assert.Equal("Clicked 'Log AppEvent' button", logged.Parameters["fb_description"]);
            Assert.Contains("AppEvents status: Logged FB.AppEvent", Screen);
            Assert.StartsWith("You may see results", LogView.Lines.Last());

            Examples.Boot("fb-applinks");
            Assert.DoesNotContain("Fetch Deferred App Link", Screen); // not a mobile platform
            Do("tap Get App Link");
            Assert.Contains("AppLinks status: Success - Check log for details, response: GetAppLink", Screen);

            Examples.Boot("fb-accesstoken");
            Do("tap Refresh Access Token");
            Assert.Contains("response: RefreshCurrentAccessToken", Screen);
        }

        [Fact]
        public void UiExtensionsExamplesFillTheScrollViewsAndDriveMenuMaskAndPages()
        {
            // Each fancy scroll example must create twenty cells whose texts read Cell 0 to Cell
            // 19 in order; the asserts after the loop run on the last one booted, the third.
            foreach (var example in new[] { "fancy-scroll-01", "fancy-scroll-02", "fancy-scroll-03" })
            {
                Examples.Boot(example);
                var cells = Engine.LiveGameObjects().Where(g => g.name == "Cell(Clone)").Select(g => g.GetComponentInChildren<Text>(true).text);
                Assert.Equal(Enumerable.Range(0, 20).Select(i => "Cell " + i), cells);
            }
            Assert.DoesNotContain("Message: Cell 4", Screen);
            Do("tap Cell#3", "wait 1"); // selects Cell 2 and scrolls to it
            Assert.Contains("Message: Cell 4", Screen);

            Examples.Boot("awesome-menu");
            Do("type AwesomenessInput 0.5", "tap ShowButton");
            Assert.Contains("Background: RGBA(64, 98, 17, 255)", Screen);
            // The expected title is built with the P format for 0.5, so the percent text follows
            // the current culture rather than a fixed string.
            Assert.Contains("Title: " + string.Format("This menu is {0:P} awesome", 0.5f), Screen);
            Do("tap HideButton");
            Assert.DoesNotContain("Title", Screen);

            Examples.Boot("cooldown");
            // Part way through the cooldown the mask cut-off is near half; two seconds later it
            // has reached 1.
            Do("tap CooldownButton", "wait 0.9");
            Assert.InRange(The<SoftMaskScript>().CutOff, 0.4f, 0.6f);
            Do("wait 2");
            Assert.Equal(1f, The<SoftMaskScript>().CutOff);

            Examples.Boot("pagination");
            Do("tap Page3Button");
            Assert.Contains("ShownPage: Page3", Screen);
        }

        [Fact]
        public void MaterialFactoryKeepsOneMaterialPerShaderAndTheWheelSpinsWithTheArrowKeys()
        {
            // Registering the shader lets the factory find it; Diffuse is found without
            // registration, and an unknown name throws.
            Shader.Register("Hidden/Post FX/Bloom");
            var factory = new MaterialFactory();
            var bloom = factory.Get("Hidden/Post FX/Bloom");
            Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
            // Each material is named PostFX - followed by the last path segment of its shader's
            // name.
            Assert.Equal("PostFX - Bloom", bloom.name);
            Assert.Equal("PostFX - Diffuse", factory.Get("Diffuse").name);
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
            factory.Dispose();
            // After Dispose and one frame the cached material is destroyed, so Unity's bool check
            // on it is false and the next Get builds a new one.
            Engine.Step();
            Assert.False(bloom);
            Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));

            Examples.Boot("wheel");
            var material = The<ExampleWheelController>().motionVectorRenderer.material;
            Do("key UpArrow");
            // One key press nudges the motion amount a little; a held key drives it to exactly
            // 0.25, and three seconds of the opposite key drive it to exactly -0.25, so it stops
            // at those bounds.
            Assert.InRange(material.GetFloat("_MotionAmount"), 0.001f, 0.1f);
            Do("hold UpArrow 1");
            Assert.Equal(0.25f, material.GetFloat("_MotionAmount"));
            Do("hold DownArrow 3");
            Assert.Equal(-0.25f, material.GetFloat("_MotionAmount"));
        }

        [Fact]
        public void SmallScriptsRunInTheExampleScene()
        {
            Examples.Boot("small-scripts");
            // The editor note is not shown while the scene runs.
            Assert.DoesNotContain("EditorNote", Screen);
            Engine.RunSeconds(1);
            // One second in, both lerpers are near the middle of their colour change.
            Assert.InRange(The<TestColorLerper>().GetComponent<MeshRenderer>().material.color.b, 0.4f, 0.6f);
            Assert.InRange(The<TestMaterialLerper>().GetComponent<MeshRenderer>().material.color.g, 0.4f, 0.6f);
            var facing = The<RotateTowardsCameraScript>().transform.rotation * Vector3.forward;
            // The rotated forward vector must point along (-5, 0, -10) normalised, to within 0.01.
            Assert.True((facing - new Vector3(-5, 0, -10).normalized).magnitude < 0.01f, facing.ToString());
            Assert.Contains("MarkerWorldPos: (2.0, 2.0, 3.0)", Screen);
            // Moving the parent and stepping one frame changes the shown world position, so the
            // marker's text follows its transform frame by frame.
            Player.Find("MarkerParent").transform.position = Vector3.zero;
            Engine.Step();
            Assert.Contains("MarkerWorldPos: (1.0, 0.0, 0.0)", Screen);
            Do("tap ClosePopupButton");
            Assert.Null(Player.Find("Popup"));
        }

        [Fact]
        public void SmallScriptsRunInTheCityAndGigScenes()
        {
            // The frame rate is cleared first, so the 60 read after boot must be set by the game's
            // own startup.
            Application.targetFrameRate = -1;
            Game.Boot();
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Contains("VersionText: " + Application.version, Screen);
            Do("tap StoreButton");
            // Each store tab page is exactly as wide as the screen.
            Assert.All(Player.Find("StoreTabsContent").GetComponentsInChildren<LayoutElement>(), page => Assert.Equal(UnityEngine.Screen.width, page.preferredWidth));

            Game.BootGig(Constants.Scenes.LocalPub);
            Do("wait 1", "tap RecordBag1", "drag Vinyl1 LeftDeck", "wait 2");
            Singleton<GameController>.Instance.RightVinylPlayer.ShowTapToTempoIndicators(); // as tap to tempo starts
            Assert.Contains("RightDeckTapText: TAP 4x ON THE BEAT", Screen);
            var indicator = Player.Find("RightDeckTapIndicator");
            indicator.SendMessage("DisableMe"); // the indicator's blink animation events
            Assert.DoesNotContain("RightDeckTapText", Screen);
            indicator.SendMessage("EnableMe");
            Assert.Contains("RightDeckTapText", Screen);

            var camera = Camera.main.transform.rotation;
            // Every billboard must face within one degree of the main camera's rotation, and every
            // toggled layout group must be off.
            Assert.All(UnityEngine.Object.FindObjectsOfType<CameraFacingBillboardScript>(), meter => Assert.True(Quaternion.Angle(meter.transform.rotation, camera) < 1f));
            Assert.All(UnityEngine.Object.FindObjectsOfType<LayoutGroupToggler>(), bar => Assert.False(bar.GetComponent<LayoutGroup>().enabled));

            var dancer = UnityEngine.Object.FindObjectsOfType<Dancer>().First(d => d.DancerState == Constants.DancerState.Waiting);
            dancer.SendMessage("SendDancerToWall"); // as its dance meter running out does
            dancer.GetComponentInChildren<DancerAnimationEventReceiver>().SendMessage("AngryEnded"); // the angry animation's end event
            // Sending the dancer to the wall and then ending its angry animation leaves it walking
            // to the wall.
            Assert.Equal(Constants.DancerState.WalkingToWall, dancer.DancerState);
        }
    }
}
