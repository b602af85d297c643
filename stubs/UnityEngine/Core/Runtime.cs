// Stand-in for the Unity engine's runtime services: Time (a fixed frame step), Input (set by the host's taps and
// key presses), Debug (to standard error), a seedable Random, Application, Screen, Camera (identity mapping
// between screen and world), the yield instructions and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This stub counts the stepped unscaled time, unlike Unity, which reads the real clock
        /// since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static bool _mouseHeld, _mouseDown, _mouseUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => _held.Contains(key) || _down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so any other button always reads false in this stub, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (_mouseHeld || _mouseDown);
        public static bool GetMouseButtonUp(int button) => button == 0 && _mouseUp;

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => _down.Add(key);

        /// <summary>Holds a key down until it is released.</summary>
        public static void HoldKey(KeyCode key, bool held)
        {
            if (held) _held.Add(key);
            else _held.Remove(key);
        }

        internal static void Press()
        {
            _mouseDown = true;
            _mouseHeld = true;
        }

        internal static void Release()
        {
            _mouseHeld = false;
            _mouseUp = true;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _mouseDown = _mouseUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            _held.Clear();
            _mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None, Escape, UpArrow, DownArrow
    }

    public static class Debug
    {
        /// <summary>Where the log goes: standard error, as the player writes its log.</summary>
        public static TextWriter Output = Console.Error;

        public static void Log(object message) => Output.WriteLine(message);
        public static void LogWarning(object message) => Output.WriteLine("Warning: " + message);
        public static void LogError(object message) => Output.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Output.WriteLine("Exception: " + exception);
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from a fixed seed of 0, so every run gives the same numbers unless
        /// InitState is called, unlike Unity, which seeds differently each run.
        /// </summary>
        static System.Random _random = new System.Random(0);

        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>An int from min (inclusive) to max (exclusive); max when they are equal.</summary>
        public static int Range(int min, int max) => min >= max ? min : _random.Next(min, max);

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned here, unlike Unity, where the
        /// float range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Application
    {
        public static string version { get; internal set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static bool isMobilePlatform => false;

        /// <summary>The save folder; the host sets it (by default one per user).</summary>
        public static string persistentDataPath { get; internal set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DjGame");

        public static void Quit()
        {
            // The player keeps running in this stub, which only raises a flag and logs, unlike
            // Unity, which quits.
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static bool fullScreen { get; set; } = true;
    }

    public partial class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in Engine.LiveGameObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera == null || !camera.enabled) continue;
                    if (go.CompareTag("MainCamera")) return camera;
                    first = first ?? camera;
                }
                // When no enabled camera is tagged MainCamera, this stub falls back to the first
                // enabled camera, unlike Unity, which returns null.
                return first;
            }
        }

        /// <summary>
        /// Both mappings return the point unchanged in this stub, unlike Unity, which projects
        /// through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal int WaitFrame;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _until;
        public WaitForSecondsRealtime(float time) => _until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < _until - 1e-5f;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    #region Inspector attributes

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    #endregion
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal Scene(int buildIndex) => this.buildIndex = buildIndex;
        public int buildIndex { get; }
        public string name => Engine.SceneName(buildIndex);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Engine.RequestScene(sceneBuildIndex);
    }
}
