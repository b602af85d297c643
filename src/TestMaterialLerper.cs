/*
 * Blends this object's material from matA to matB, which it reaches at two seconds, then back to
 * matA at four, repeating.
 */
using UnityEngine;

public class TestMaterialLerper : MonoBehaviour {
  
  private MeshRenderer _myRenderer;
  public Material matA;
  public Material matB;

  private void Start () {
    _myRenderer = GetComponent<MeshRenderer> ();
  }

  private void Update () {

    float lerpValue = Mathf.PingPong(Time.time, 2f) / 2f;
    _myRenderer.material.Lerp (matA, matB, lerpValue);
  }
}
