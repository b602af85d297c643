// Stand-ins for the city's animation assets that the game's code leans on: what the ad drone's animator
// controller and the promo package's opening clip do, as the scene's assets would.
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The ad drone's controller: it starts away; FlyIn flies the drone onto the map, FlyOut and InstantOut
    /// take it away. Each transition takes its trigger, as Unity's do. Away, the drone's pictures, texts and button
    /// are off, as off the screen.</summary>
    public sealed class DroneFlight : MonoBehaviour
    {
        static readonly (string trigger, bool onMap)[] Transitions = { ("FlyIn", true), ("FlyOut", false), ("InstantOut", false) };

        void Awake() => Show(false);

        void Update()
        {
            var animator = GetComponent<Animator>();
            foreach (var (trigger, onMap) in Transitions)
            {
                if (!animator.GetBool(trigger)) continue;
                animator.ResetTrigger(trigger);
                animator.Play(trigger);
                Show(onMap);
            }
        }

        void Show(bool onMap)
        {
            foreach (var part in GetComponentsInChildren<UIBehaviour>(true))
            {
                if (part is Graphic || part is Selectable) part.enabled = onMap;
            }
        }
    }

    /// <summary>The promo package's opening clip: at its end its curve turns the package's SimpleBoolScript on.</summary>
    public sealed class PackageOpening : MonoBehaviour
    {
        public float Seconds = 2f;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(Seconds);
            GetComponent<SimpleBoolScript>().Enabled = true;
        }
    }
}
