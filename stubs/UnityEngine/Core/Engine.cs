// Stand-in for the Unity player: keeps the live objects, sends the life-cycle messages, runs coroutines,
// advances a fixed-step frame loop, loads scenes that the host registered by build index, clones
// hierarchies for Instantiate and delivers taps and drags as mouse and pointer events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial class Component
    {
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;
    }

    public static class Engine
    {
        static readonly List<GameObject> _gameObjects = new List<GameObject>();
        static readonly List<Component> _components = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Component> _pendingAwake = new List<Component>();
        static readonly List<(Object target, float time)> _destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<int, (string name, Action build)> _scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static (int index, AsyncOperation operation)? _pendingScene;
        static int _loading;
        static GameObject _hovered;
        static GameObject _pressed;

        /// <summary>The length of one frame in seconds (unscaled).</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Exceptions thrown by script callbacks, logged as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        internal static bool BuildingAsset;

        internal static int ActiveSceneIndex = -1;

        internal static bool Loading => _loading > 0;

        public static string SceneName(int index) => _scenes.TryGetValue(index, out var s) ? s.name : "";

        /// <summary>Ends every object, coroutine and registered scene, and starts the clocks again.</summary>
        public static void Reset()
        {
            foreach (var go in _gameObjects) go._destroyed = true;
            foreach (var c in _components) c._destroyed = true;
            _gameObjects.Clear();
            _components.Clear();
            _coroutines.Clear();
            _pendingAwake.Clear();
            _destroyQueue.Clear();
            _scenes.Clear();
            Exceptions.Clear();
            _pendingScene = null;
            _loading = 0;
            _hovered = _pressed = null;
            ActiveSceneIndex = -1;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => _scenes[buildIndex] = (name, build);

        /// <summary>Makes an asset GameObject (a prefab): it receives no messages; Instantiate makes live clones.</summary>
        public static GameObject CreatePrefab(string name)
        {
            BuildingAsset = true;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                BuildingAsset = false;
            }
        }

        /// <summary>Every GameObject that lives in a scene (not destroyed, not an asset).</summary>
        public static IEnumerable<GameObject> LiveGameObjects() =>
            _gameObjects.Where(g => !g._destroyed && !g.IsAsset).ToList();

        internal static void Register(GameObject go) => _gameObjects.Add(go);

        #region Life cycle

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type that a RequireComponent names is added here, whereas Unity's
                // attribute can name up to three and Unity adds each one that is missing.
                foreach (var required in new[] { require.m_Type0 })
                {
                    if (required != null && !typeof(Transform).IsAssignableFrom(required) && go.GetComponent(required) == null)
                    {
                        AddComponent(go, required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(go);
            Serialization.FillFields(component);
            go.Components.Add(component);
            _components.Add(component);
            if (Loading) _pendingAwake.Add(component);
            else RefreshComponent(component);
            return component;
        }

        /// <summary>Sends Awake, OnEnable or OnDisable as the component's state now asks.</summary>
        internal static void RefreshComponent(Component c)
        {
            var go = c.gameObject;
            if (c._destroyed || go == null || Loading || go.IsAsset) return;
            var active = go.activeInHierarchy;
            if (active && !c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake", null);
                if (c._destroyed) return;
            }
            var shouldBeEnabled = go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            if (shouldBeEnabled && !c._onEnabled)
            {
                c._onEnabled = true;
                Send(c, "OnEnable", null);
            }
            else if (!shouldBeEnabled && c._onEnabled)
            {
                c._onEnabled = false;
                Send(c, "OnDisable", null);
            }
            if (!go.activeInHierarchy) StopCoroutines(c);
        }

        internal static void RefreshTree(GameObject root)
        {
            if (Loading) return;
            foreach (var go in root.Descendants(true).ToList())
            {
                foreach (var c in go.Components.ToList()) RefreshComponent(c);
            }
        }

        internal static void ParentChanged(GameObject go)
        {
            if (go != null) RefreshTree(go);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            return _methods[key] = found;
        }

        /// <summary>Whether a component has a message method of that name.</summary>
        public static bool HasMessage(Component c, string message) =>
            FindMethod(c.GetType(), message, 0) != null || FindMethod(c.GetType(), message, 1) != null;

        /// <summary>Calls a message by name if the object has it; an exception is logged and the frame goes on.</summary>
        internal static bool Send(object target, string message, object[] args)
        {
            var method = FindMethod(target.GetType(), message, args?.Length ?? 0);
            if (method == null) return false;
            try
            {
                var result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        static void SendToLive(GameObject go, string message, params object[] args)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.Components.ToList())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Send(c, message, args.Length == 0 ? null : args);
            }
        }

        #endregion

        #region Destroy and scenes

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) _destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    go.transform.parent?.Children.Remove(go.transform);
                    EndTree(go);
                    break;
                // Destroying a Transform is silently ignored here; Unity also refuses it but logs
                // an error.
                case Transform _:
                    break;
                case Component c:
                    EndComponent(c);
                    c.gameObject.Components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        static void EndTree(GameObject go)
        {
            foreach (var child in go.transform.Children.ToList()) EndTree(child.gameObject);
            foreach (var c in go.Components.ToList()) EndComponent(c);
            go._destroyed = true;
            if (_hovered == go) _hovered = null;
            if (_pressed == go) _pressed = null;
        }

        static void EndComponent(Component c)
        {
            if (c._destroyed) return;
            if (c._onEnabled)
            {
                c._onEnabled = false;
                Send(c, "OnDisable", null);
            }
            if (c._awoken) Send(c, "OnDestroy", null);
            StopCoroutines(c);
            c._destroyed = true;
            _components.Remove(c);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._keepOnLoad = true;
        }

        internal static AsyncOperation RequestScene(int index)
        {
            if (!_scenes.ContainsKey(index)) throw new ArgumentException($"Scene with build index {index} is not registered");
            var operation = new AsyncOperation();
            _pendingScene = (index, operation);
            return operation;
        }

        /// <summary>Loads a registered scene at once: ends every object not kept by DontDestroyOnLoad, then builds it.</summary>
        public static void LoadSceneNow(int index)
        {
            var (name, build) = _scenes[index];
            foreach (var go in LiveGameObjects().Where(g => g.transform.parent == null && !g._keepOnLoad).ToList()) DestroyNow(go);
            ActiveSceneIndex = index;
            Build(build);
        }

        /// <summary>Runs a builder with Awake and OnEnable held back until it returns, as a scene load does.</summary>
        public static void Build(Action build)
        {
            _loading++;
            try
            {
                build();
            }
            finally
            {
                _loading--;
            }
            if (Loading) return;
            var pending = _pendingAwake.ToList();
            _pendingAwake.Clear();
            foreach (var c in pending) RefreshComponent(c);
        }

        #endregion

        #region Player loop

        /// <summary>Runs frames: input events, Start, Update, coroutines, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            Step(Math.Max(frames, 1));
        }

        static void Frame()
        {
            // Each frame advances by FrameStep with no FixedUpdate, physics step or rendering, all
            // of which Unity's player loop also runs.
            Time.Advance(FrameStep);
            if (_hovered) SendToLive(_hovered, "OnMouseOver");
            if (_pressed && Input.GetMouseButton(0)) SendToLive(_pressed, "OnMouseDrag");
            RunStarts();
            ForEachLive("Update");
            RunCoroutines(false);
            ForEachLive("LateUpdate");
            RunCoroutines(true);
            // A requested load runs whole at the end of the frame that asked for it, and its
            // operation completes at once, whereas Unity's asynchronous loads take several frames.
            if (_pendingScene is var (index, operation))
            {
                _pendingScene = null;
                LoadSceneNow(index);
                operation.Complete();
            }
            foreach (var (target, time) in _destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                _destroyQueue.Remove((target, time));
                DestroyNow(target);
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            List<Component> waiting;
            while ((waiting = _components.Where(c => c._onEnabled && !c._started && !c._destroyed).ToList()).Count > 0)
            {
                foreach (var c in waiting)
                {
                    if (c._started || !c._onEnabled) continue;
                    c._started = true;
                    Send(c, "Start", null);
                }
            }
        }

        static void ForEachLive(string message)
        {
            foreach (var c in _components.ToList())
            {
                if (c._onEnabled && c._started && !c._destroyed && FindMethod(c.GetType(), message, 0) != null) Send(c, message, null);
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var c in _components.ToList())
            {
                if (c._awoken && !c._destroyed) Send(c, "OnApplicationPause", new object[] { paused });
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Root = routine };
            co.Stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                if (co.Stack.Count == 0 || !co.Owner || !co.Owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    return;
                }
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = yielded;
                co.WaitUntilTime = yielded is WaitForSeconds w ? Time.time + w.Seconds : 0f;
                co.WaitFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.Done = true;
            _coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.Done) continue;
                var ready = co.Waiting switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    _ when endOfFrame => false,
                    WaitForSeconds _ => Time.time >= co.WaitUntilTime - 1e-5f,
                    Coroutine other => other.Done,
                    CustomYieldInstruction custom => !custom.keepWaiting,
                    AsyncOperation op => op.isDone,
                    _ => Time.frameCount > co.WaitFrame
                };
                if (ready) Advance(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator)
        {
            foreach (var co in _coroutines.Where(c => c.Owner == owner && (c == routine || (enumerator != null && c.Root == enumerator))).ToList())
            {
                Finish(co);
            }
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var co in _coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) Finish(co);
        }

        #endregion

        #region Input

        static Vector3 ScreenPoint(GameObject go) => Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : go.transform.position;

        /// <summary>Whether the pointer hits the object: one whose 2D colliders are all disabled lets it through.</summary>
        public static bool Hit(GameObject go)
        {
            var colliders = go.GetComponents<Collider2D>();
            // A GameObject with no 2D collider counts as hit here, and nothing in front of it can
            // block the pointer; Unity sends mouse messages only to the object whose collider its
            // raycast hits first.
            return colliders.Length == 0 || colliders.Any(c => c.enabled);
        }

        static void Hover(GameObject go)
        {
            if (_hovered == go) return;
            if (_hovered) SendToLive(_hovered, "OnMouseExit");
            _hovered = go;
            SendToLive(go, "OnMouseEnter");
        }

        static PointerEventData Pointer(GameObject go) =>
            new PointerEventData(EventSystem.current);

        /// <summary>Sends a handler call to the object, or else to its nearest parent that handles it.</summary>
        static void ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.Components.OfType<T>().Where(h => (h as Behaviour)?.isActiveAndEnabled ?? true).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }

        /// <summary>Presses and releases the pointer on an object: mouse messages and pointer events, two frames.</summary>
        public static void Tap(GameObject go)
        {
            if (!Hit(go))
            {
                Step(2);
                return;
            }
            Input.mousePosition = ScreenPoint(go);
            Hover(go);
            Press(go);
            Step();
            Release(go);
            Step();
        }

        /// <summary>Presses on one object, moves the pointer onto another over a few frames and releases it there.</summary>
        public static void Drag(GameObject from, GameObject onto)
        {
            if (!Hit(from))
            {
                Step(8);
                return;
            }
            var start = ScreenPoint(from);
            var end = ScreenPoint(onto);
            Input.mousePosition = start;
            Hover(from);
            Press(from);
            // OnBeginDrag is sent together with the press, whereas Unity waits until the pointer
            // has moved past the event system's drag threshold.
            ExecuteHierarchy<IBeginDragHandler>(from, h => h.OnBeginDrag(Pointer(from)));
            Step();
            const int moves = 6;
            for (var i = 1; i <= moves; i++)
            {
                Input.mousePosition = Vector3.Lerp(start, end, i / (float)moves);
                if (i == moves / 2) Hover(onto);
                ExecuteHierarchy<IDragHandler>(from, h => h.OnDrag(Pointer(from)));
                Step();
            }
            Release(onto);
            // OnEndDrag is sent before OnDrop here, while Unity's input module sends OnDrop to the
            // object under the pointer first.
            ExecuteHierarchy<IEndDragHandler>(from, h => h.OnEndDrag(Pointer(from)));
            ExecuteHierarchy<IDropHandler>(onto, h => h.OnDrop(Pointer(from)));
            Step();
        }

        static void Press(GameObject go)
        {
            Input.Press();
            _pressed = go;
            SendToLive(go, "OnMouseDown");
            ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(go)));
        }

        static void Release(GameObject over)
        {
            Input.Release();
            var pressed = _pressed;
            _pressed = null;
            if (!pressed) return;
            SendToLive(pressed, "OnMouseUp");
            ExecuteHierarchy<IPointerUpHandler>(pressed, h => h.OnPointerUp(Pointer(pressed)));
            if (pressed != over || !pressed.activeInHierarchy) return;
            SendToLive(pressed, "OnMouseUpAsButton");
            ExecuteHierarchy<IPointerClickHandler>(pressed, h => h.OnPointerClick(Pointer(pressed)));
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? placement)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) return Serialization.CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            _loading++;
            GameObject root;
            try
            {
                root = CloneTree(sourceGo, map, pairs);
                foreach (var (from, to) in pairs) Serialization.CopyFields(from, to, map);
                root.name = sourceGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (placement is var (position, rotation))
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                _loading--;
            }
            if (Loading) _pendingAwake.AddRange(pairs.Select(p => p.to));
            else RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            var from = (RectTransform)source.transform;
            var to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            to.pivot = from.pivot;
            foreach (var c in source.Components.Where(c => !(c is Transform)).ToList())
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                if (c is Behaviour behaviour) ((Behaviour)clone).enabled = behaviour.enabled; // kept, as Instantiate keeps it
                copy.Components.Add(clone);
                _components.Add(clone);
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (var child in source.transform.Children.ToList())
            {
                CloneTree(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        #endregion
    }
}
