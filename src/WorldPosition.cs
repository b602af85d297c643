/*
 * Copies the transform's world position into the public WorldPos every frame, in edit mode as well
 * because of ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldPosition : MonoBehaviour
{
  public Vector3 WorldPos = Vector3.zero;

  private void Start() {}
  private void Update ()
  {
    UpdateWorldPositionValues ();
  }

  private void UpdateWorldPositionValues ()
  {
    WorldPos = transform.position;
  }

}
