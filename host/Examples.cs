// The third-party example scenes (build index 10 and up), chosen by name with --example: the Facebook SDK
// example menus, the UI Extensions examples, the post-processing example wheel, and a scene holding the small
// scripts that no game scene holds. Readouts are the host's texts showing what the screen would draw.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Examples;

namespace Host
{
    public static class Examples
    {
        const int FirstIndex = 10;

        public static readonly (string Name, Action Build)[] Scenes =
        {
            ("fb-appevents", () => FacebookMenu("AppEvents")),
            ("fb-applinks", () => FacebookMenu("AppLinks")),
            ("fb-accesstoken", () => FacebookMenu("AccessTokenMenu")),
            ("fancy-scroll-01", () => FancyScroll(typeof(Example01Scene), typeof(Example01ScrollView), typeof(Example01ScrollViewCell))),
            ("fancy-scroll-02", () => FancyScroll(typeof(Example02Scene), typeof(Example02ScrollView), typeof(Example02ScrollViewCell))),
            ("fancy-scroll-03", () => FancyScroll(typeof(Example03Scene), typeof(Example03ScrollView), typeof(Example03ScrollViewCell))),
            ("awesome-menu", AwesomeMenuScene),
            ("cooldown", CooldownScene),
            ("pagination", PaginationScene),
            ("wheel", WheelScene),
            ("small-scripts", SmallScriptsScene)
        };

        /// <summary>Registers the example scenes (after Game.Setup), loads the one of that name and runs its first frame.</summary>
        public static void Boot(string name)
        {
            var index = Array.FindIndex(Scenes, s => s.Name == name);
            if (index < 0) throw new ArgumentException($"no example '{name}'; there are: {string.Join(", ", Scenes.Select(s => s.Name))}");
            for (var i = 0; i < Scenes.Length; i++) Engine.RegisterScene(FirstIndex + i, Scenes[i].Name, Scenes[i].Build);
            Engine.LoadSceneNow(FirstIndex + index);
            Engine.Step();
        }

        /// <summary>One SDK example menu (an internal class of the game's assembly, as the scene names it).</summary>
        static void FacebookMenu(string type) =>
            new GameObject(type).AddComponent(typeof(GameController).Assembly.GetType("Facebook.Unity.Example." + type, true));

        static GameObject Canvas()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            return new GameObject("Canvas", typeof(Canvas));
        }

        /// <summary>A fancy scroll view with its position controller and a cell template ("Cell", its text "Message").</summary>
        static void FancyScroll(Type sceneType, Type viewType, Type cellType)
        {
            var canvas = Canvas();
            var view = canvas.Child("ScrollView", typeof(ScrollPositionController), viewType);
            var cell = view.Child("Cells").Child("Cell", typeof(Image), cellType);
            var cellScript = cell.GetComponent(cellType).Set("_message", cell.Child<Text>("Message"));
            if (cellType != typeof(Example01ScrollViewCell)) cellScript.Set("_image", cell.GetComponent<Image>());
            view.GetComponent(viewType).Set("cellBase", cell).Set("cellContainer", cell.transform.parent)
                .Set("scrollPositionController", view.GetComponent<ScrollPositionController>());
            canvas.AddComponent(sceneType).Set("scrollView", view.GetComponent(viewType));
        }

        /// <summary>The menu manager with the awesome menu, and a launcher: type an awesomeness, tap ShowButton.</summary>
        static void AwesomeMenuScene()
        {
            var prefab = Engine.CreatePrefab("AwesomeMenu");
            var menu = prefab.AddComponent<AwesomeMenu>();
            menu.Background = prefab.AddComponent<Image>();
            menu.Title = prefab.Child<Text>("Title");
            CityScene.Tap(prefab, "HideButton", AwesomeMenu.Hide);
            var canvas = Canvas();
            canvas.AddComponent<MenuManager>().MenuPrefabs.Add(menu);
            var input = canvas.Child<InputField>("AwesomenessInput");
            input.text = "1";
            CityScene.Tap(canvas, "ShowButton", () => AwesomeMenu.Show(float.Parse(input.text, CultureInfo.InvariantCulture)));
            Watch(canvas, "Background", () => MenuManager.Instance.MenuStack.Contains(AwesomeMenu.Instance)
                ? ((Color32)AwesomeMenu.Instance.Background.color).ToString() : "");
        }

        static void CooldownScene()
        {
            var canvas = Canvas();
            var button = canvas.Child("CooldownButton", typeof(Image), typeof(Button), typeof(CooldownButton)).GetComponent<CooldownButton>();
            button.CooldownTimeout = 2f;
            var mask = canvas.Child<CooldownEffect_SAUIM>("CooldownMask");
            mask.cooldown = button;
            Watch(canvas, "CutOff", () => mask.GetComponent<SoftMaskScript>().CutOff.ToString("F2", CultureInfo.InvariantCulture));
        }

        /// <summary>Three pages in a horizontal scroll snap and a pagination button per page.</summary>
        static void PaginationScene()
        {
            var canvas = Canvas();
            var snap = canvas.Child<HorizontalScrollSnap>("Pages");
            var scroll = snap.GetComponent<ScrollRect>();
            scroll.content = (RectTransform)snap.gameObject.Child("PagesContent").transform;
            for (var i = 0; i < 3; i++)
            {
                scroll.content.gameObject.Child("Page" + (i + 1));
                var pagination = canvas.Child($"Page{i + 1}Button", typeof(Image), typeof(PaginationScript)).GetComponent<PaginationScript>();
                pagination.hss = snap;
                pagination.Page = i;
            }
            Watch(canvas, "ShownPage", () => scroll.content.GetChild(snap.CurrentPage).name);
        }

        /// <summary>The motion vector example: hold UpArrow or DownArrow to spin the wheel.</summary>
        static void WheelScene()
        {
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            var wheel = new GameObject("Wheel").AddComponent<ExampleWheelController>();
            wheel.acceleration = 50f;
            wheel.motionVectorRenderer = wheel.gameObject.Child<MeshRenderer>("WheelMesh");
            wheel.motionVectorRenderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
            var canvas = Canvas();
            Watch(canvas, "SpinRate", () => $"{wheel.GetComponent<Rigidbody>().angularVelocity.x:F2} rad/s");
            Watch(canvas, "MotionAmount", () => wheel.motionVectorRenderer.material.GetFloat("_MotionAmount").ToString("F3", CultureInfo.InvariantCulture));
        }

        /// <summary>The colour and material lerpers, an object turning toward the camera, a popup turned off at its
        /// animator's "Closed" state, a world position marker and an editor-only note.</summary>
        static void SmallScriptsScene()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 2, -10);
            var canvas = Canvas();
            var colors = new GameObject("ColorLerper", typeof(MeshRenderer), typeof(TestColorLerper)).GetComponent<TestColorLerper>();
            colors.GetComponent<MeshRenderer>().sharedMaterial = Tinted(Color.white);
            colors._colorA = Color.red;
            colors._colorB = Color.blue;
            var materials = new GameObject("MaterialLerper", typeof(MeshRenderer), typeof(TestMaterialLerper)).GetComponent<TestMaterialLerper>();
            materials.GetComponent<MeshRenderer>().sharedMaterial = Tinted(Color.white);
            materials.matA = Tinted(Color.black);
            materials.matB = Tinted(Color.green);
            var turner = new GameObject("TurnToCamera", typeof(RotateTowardsCameraScript)).transform;
            turner.position = new Vector3(5, 0, 0);
            var popup = canvas.Child("Popup", typeof(Image), typeof(Animator), typeof(TurnOffAtAnimatorStateScript));
            popup.GetComponent<TurnOffAtAnimatorStateScript>().Set("_desiredStateName", "Closed");
            popup.Child<Text>("PopupText").text = "Turns off at its animator's Closed state";
            CityScene.Tap(popup, "ClosePopupButton", () => popup.GetComponent<Animator>().Play("Closed"));
            var marker = new GameObject("MarkerParent").Child<WorldPosition>("Marker");
            marker.transform.parent.position = new Vector3(1, 2, 3);
            marker.transform.localPosition = new Vector3(1, 0, 0);
            canvas.Child("EditorNote", typeof(DisableOnAwake)).Child<Text>("EditorNoteText").text = "Seen in the editor only";
            Watch(canvas, "ColorLerperColor", () => colors.GetComponent<MeshRenderer>().material.color.ToString());
            Watch(canvas, "MaterialLerperColor", () => materials.GetComponent<MeshRenderer>().material.color.ToString());
            Watch(canvas, "TurnToCameraFacing", () => (turner.rotation * Vector3.forward).ToString());
            Watch(canvas, "MarkerWorldPos", () => marker.WorldPos.ToString());
        }

        static Material Tinted(Color color) => new Material(Shader.Find("Diffuse")) { color = color };

        static void Watch(GameObject parent, string name, Func<string> value) =>
            parent.Child(name, typeof(Text), typeof(Readout)).GetComponent<Readout>().Value = value;

        /// <summary>The host's part: a text showing a value the screen would draw (a colour, a mask, a spin).</summary>
        sealed class Readout : MonoBehaviour
        {
            internal Func<string> Value { get; set; }

            void LateUpdate() => GetComponent<Text>().text = Value();
        }
    }
}
