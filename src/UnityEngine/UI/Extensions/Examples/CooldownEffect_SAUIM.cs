/*
 * Sets the soft mask's CutOff from the cooldown's progress, elapsed time over timeout, so the mask
 * moves from 0 to 1 while the cooldown runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.Examples;

namespace UnityEngine.UI.Extensions.Examples
{
  [RequireComponent(typeof(SoftMaskScript))]
  public class CooldownEffect_SAUIM : MonoBehaviour
  {
    public CooldownButton cooldown;
    SoftMaskScript sauim;

    void Start ()
    {
      if (cooldown == null)
        Debug.LogError ("Missing Cooldown Button assignment");

      sauim = GetComponent<SoftMaskScript> ();
    }

    void Update ()
    {
      // Mathf.Lerp clamps its factor, so once elapsed time passes the timeout the value stays at
      // 1.
      sauim.CutOff = Mathf.Lerp (0, 1, cooldown.CooldownTimeElapsed / cooldown.CooldownTimeout);
    }
  }
}
