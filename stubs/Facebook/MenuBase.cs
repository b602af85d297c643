// Stand-in for the Facebook SDK example scenes' MenuBase and LogView: a menu draws its buttons each frame
// through GetGui; the host presses a button by its label (MenuBase.Press), and that label's Button() call
// returns true once, in the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        private static readonly HashSet<string> _pressed = new HashSet<string>();
        private readonly List<string> _buttons = new List<string>();

        public string Status { get; set; } = "Ready";

        public string LastResponse { get; private set; } = "";

        /// <summary>The labels of the buttons drawn in the last frame.</summary>
        public IReadOnlyList<string> Buttons => _buttons;

        /// <summary>Presses the button with this label for the next frame.</summary>
        public static void Press(string label)
        {
            _pressed.Add(label);
        }

        protected abstract void GetGui();

        protected bool Button(string label)
        {
            _buttons.Add(label);
            return _pressed.Remove(label);
        }

        protected void HandleResult(IResult result)
        {
            LastResponse = result == null ? "Null Response" : result.RawResult;
            Status = result == null ? "Error - Null Response" : "Success - Check log for details";
            LogView.AddLog(LastResponse);
        }

        private void Update()
        {
            _buttons.Clear();
            GetGui();
        }

        private void LateUpdate()
        {
            _pressed.Clear(); // a press no menu drew a button for is dropped
        }
    }

    public static class LogView
    {
        /// <summary>Every line added so far, oldest first.</summary>
        public static readonly List<string> Lines = new List<string>();

        public static void AddLog(string log)
        {
            Lines.Add(log);
            Debug.Log("Facebook example log: " + log);
        }
    }
}
