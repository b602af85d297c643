// Takes typed lines (tap, drag, type, key, hold, wait, show) and prints what the screen shows as it changes:
// the texts of active objects and the names that can be tapped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Player keeps only the last printed screen as state. Finding objects and reading the screen
    /// are static and go through Engine, so each Do call acts, lets the engine run, then prints the
    /// screen only if it changed.
    /// </summary>
    public sealed class Player
    {
        /// <summary>
        /// Pointer messages a script can handle. Tappable counts a script as tappable when
        /// Engine.HasMessage finds any of these on it.
        /// </summary>
        static readonly string[] PointerMessages = { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton", "OnMouseOver" };
        readonly TextWriter _output;
        /// <summary>
        /// The screen lines last written. Replacing this with an empty list makes the next
        /// PrintScreen write the screen in full.
        /// </summary>
        List<string> _lastScreen = new List<string>();

        public Player(TextWriter output) => _output = output;

        /// <summary>Carries out one typed line; false when it named nothing to act on.</summary>
        public bool Do(string line)
        {
            // Runs of spaces act as one separator. "tap" and "type" join the remaining words with
            // single spaces, so "tap  Play   Now" looks for "Play Now".
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # count as done and print nothing.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            var ok = true;
            switch (words[0].ToLowerInvariant())
            {
                case "tap" when words.Length >= 2:
                    var name = string.Join(" ", words.Skip(1));
                    // An object of that name on screen is tried first. A Facebook example menu
                    // button with that label is tried only when no object matched, and the line
                    // fails when neither exists.
                    ok = With(name, Engine.Tap) || PressMenuButton(name);
                    break;
                case "drag" when words.Length == 3:
                    // The target is looked up before the source, and both must be found. Exactly
                    // three words are required, so names used in drag cannot contain spaces.
                    var onto = Find(words[2]);
                    ok = onto != null && With(words[1], from => Engine.Drag(from, onto));
                    break;
                case "type" when words.Length >= 2:
                    // The second word names the field and the rest is the text. With no text, as
                    // in "type Name", the field is set to an empty string.
                    ok = With(words[1], go => TypeInto(go, string.Join(" ", words.Skip(2))));
                    break;
                // KeyCode names match case-insensitively. One Engine.Step gives the game a frame
                // in which to see the press.
                case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
                    Input.PressKey(key);
                    Engine.Step();
                    break;
                case "hold" when words.Length == 3 && Enum.TryParse(words[1], true, out KeyCode held) &&
                                 float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var heldFor):
                    Input.HoldKey(held, true);
                    // The key stays down for the given seconds of engine time and is released
                    // afterwards.
                    Engine.RunSeconds(heldFor);
                    Input.HoldKey(held, false);
                    break;
                // The invariant culture makes "0.5" parse the same on every system locale.
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Engine.RunSeconds(seconds);
                    break;
                case "show":
                    // Clearing the last screen makes the PrintScreen below write it even when
                    // nothing changed.
                    _lastScreen = new List<string>();
                    break;
                // This branch catches unknown words and also known words with the wrong word count
                // or an unparsable key or number. It returns without printing the screen.
                default:
                    _output.WriteLine($"? '{line}': use tap NAME, drag NAME NAME, type NAME TEXT, key KEY, hold KEY SECONDS, wait SECONDS or show");
                    return false;
            }
            // The screen is still printed after a failed action, but only when it changed.
            if (!ok) _output.WriteLine($"? nothing named in '{line}' can be acted on");
            PrintScreen();
            return ok;
        }

        /// <summary>
        /// The action runs only when an object is found; false means the name matched nothing on
        /// screen.
        /// </summary>
        bool With(string name, Action<GameObject> act)
        {
            var go = Find(name);
            if (go == null) return false;
            act(go);
            return true;
        }

        /// <summary>Presses a button that a live Facebook example menu draws with that label, for one frame.</summary>
        static bool PressMenuButton(string label)
        {
            // Only live menus are checked for the label. MenuBase.Press takes just the label, and
            // the step that follows lets the menu act on it.
            if (!UnityEngine.Object.FindObjectsOfType<MenuBase>().Any(m => m.Buttons.Contains(label))) return false;
            MenuBase.Press(label);
            Engine.Step();
            return true;
        }

        static void TypeInto(GameObject go, string text)
        {
            // The object must carry an InputField. Its text is set directly and one step lets the
            // game react.
            go.GetComponent<InputField>().text = text;
            Engine.Step();
        }

        /// <summary>
        /// Strips the 7-character "(Clone)" suffix, so "Card(Clone)" is both listed and found as
        /// "Card".
        /// </summary>
        static string Plain(string name) => name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;

        /// <summary>
        /// Walks every object under an active root in hierarchy order. GetComponentsInChildren
        /// skips inactive children by default, so only objects active in the hierarchy are
        /// returned.
        /// </summary>
        static IEnumerable<GameObject> Shown() =>
            Engine.LiveGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy)
                .SelectMany(g => g.GetComponentsInChildren<Transform>().Select(t => t.gameObject));

        /// <summary>An active object by name; "Name#2" is the second of that name on the screen.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('#');
            // "Button#2" gives index 1 and skips the first match. Without a #, with a non-number
            // suffix or with more than one #, the index is 0 and the name is the text before the
            // first #.
            var index = parts.Length == 2 && int.TryParse(parts[1], out var n) ? n - 1 : 0;
            return Shown().Where(g => Plain(g.name) == parts[0]).Skip(index).FirstOrDefault();
        }

        /// <summary>
        /// The object must first pass Engine.Hit. Then some active, enabled script on it must
        /// react: a Button only while interactable, any other script if it implements
        /// IPointerClickHandler or handles a pointer message.
        /// </summary>
        static bool Tappable(GameObject go) =>
            Engine.Hit(go) && go.GetComponents<MonoBehaviour>().Any(c => c.isActiveAndEnabled &&
                (c is Button b ? b.interactable : c is IPointerClickHandler || PointerMessages.Any(m => Engine.HasMessage(c, m))));

        /// <summary>What the screen shows: each text, then the names that can be tapped.</summary>
        public static List<string> Screen()
        {
            // The shown list is taken once, so the #N numbering follows the same order Find uses.
            var shown = Shown().ToList();
            var lines = shown.SelectMany(g => g.GetComponents<Text>().Where(t => t.enabled && !string.IsNullOrWhiteSpace(t.text))
                .Select(t => $"  {Plain(g.name)}: {t.text.Replace("\n", "\\n")}")).ToList();
            var counts = new Dictionary<string, int>();
            var tappable = new List<string>();
            foreach (var go in shown)
            {
                var name = Plain(go.name);
                // Every object of a name is counted, tappable or not. So "#3" means the third of
                // that name on screen, which matches Find.
                counts[name] = counts.TryGetValue(name, out var c) ? c + 1 : 1;
                if (Tappable(go)) tappable.Add(counts[name] == 1 ? name : $"{name}#{counts[name]}");
            }
            foreach (var menu in UnityEngine.Object.FindObjectsOfType<MenuBase>())
            {
                // Each live menu adds a status line, with its last response when non-empty, and
                // adds its button labels to the tap list.
                lines.Add($"  {menu.name} status: {menu.Status}" + (menu.LastResponse == "" ? "" : $", response: {menu.LastResponse}"));
                tappable.AddRange(menu.Buttons);
            }
            // The tap line always comes last, even when nothing can be tapped.
            lines.Add("  tap: " + string.Join(", ", tappable));
            return lines;
        }

        void PrintScreen()
        {
            var screen = Screen();
            // Screens are compared line by line, so an unchanged screen is not written again.
            if (screen.SequenceEqual(_lastScreen)) return;
            _lastScreen = screen;
            _output.WriteLine($"== {SceneName()} at {Time.time:F1}s ==");
            foreach (var line in screen) _output.WriteLine(line);
        }

        static string SceneName() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>Prints the screen as it is now.</summary>
        public void Show()
        {
            // Behaves like the "show" command: forgets the last screen so it prints in full.
            _lastScreen = new List<string>();
            PrintScreen();
        }
    }
}
