/*
 * Fades this object's material color from _colorA to _colorB, which it reaches at two seconds,
 * then back to _colorA at four, repeating.
 */
using UnityEngine;

public class TestColorLerper : MonoBehaviour {
	
  private MeshRenderer _myRenderer;
  public Color _colorA;
  public Color _colorB;

  private void Start()
  {
    _myRenderer = GetComponent<MeshRenderer> ();
  }
  private void Update () {

    float lerpValue = Mathf.PingPong(Time.time, 2f) / 2f;
    _myRenderer.material.color = Color.Lerp (_colorA, _colorB, lerpValue);
  }
}
