/*
 * Holds a single public flag for other components to read or set.
 */
using UnityEngine;

public class SimpleBoolScript : MonoBehaviour
{
  public bool Enabled;
}
