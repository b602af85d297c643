/*
 * Drives one turntable's Animator and takes its mouse input. Clicks report this deck's side to
 * GameController, and hover state is exposed through MouseOverMe. Other code calls in to swap the
 * disc material and to trigger the play, stop, click, highlight and flash animations. The
 * tap-for-tempo canvas starts hidden in Start and is shown or hidden only by explicit calls.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class VinylPlayerHandler : MonoBehaviour
{
  private Animator _vinylPlayerAnimator;
  public MeshRenderer VinylMeshRenderer;
  [SerializeField] private Constants.LeftRight _playerSide;
  [SerializeField] private GameObject _tapToTempoCanvas;
  private ObjectFlasherScript _myObjectFlasher;
  public bool MouseOverMe { get; private set; }

  private void Start ()
  {
    // Every animation method uses this cached Animator, so none of them may run before Start.
    _vinylPlayerAnimator = GetComponent<Animator> ();
    HideTapToTempoIndicators ();
    _myObjectFlasher = GetComponent<ObjectFlasherScript> ();
  }

  private void OnMouseEnter()
  {
    MouseOverMe = true;
  }
  private void OnMouseExit ()
  {
    MouseOverMe = false;
  }

  public void StartPlayAnimation (Constants.UpgradeableRecord recordData)
  {
    // set the right shader on our new disc THEN play
    VinylMeshRenderer.material = recordData.Record.VinylMaterial;

    _vinylPlayerAnimator.SetTrigger (Constants.VinylplayeranimatorPlay);
  }

  public void StopPlayAnimation ()
  {
    _vinylPlayerAnimator.SetTrigger (Constants.VinylplayeranimatorStop);
  }

  private void OnMouseUp ()
  {
    // The click is only reported with this deck's side; GameController decides what it does.
    Singleton<GameController>.Instance.OnVinylPlayerClicked (_playerSide);
  }

  public void ShowTapToTempoIndicators ()
  {
    _tapToTempoCanvas.SetActive (true);
  }

  public void HideTapToTempoIndicators ()
  {
    _tapToTempoCanvas.SetActive (false);
  }

  public void HighlightPlayer ()
  {
    if (_vinylPlayerAnimator.GetBool (Constants.VinylplayeranimatorTapToTempoOn))
      return;
    
    _vinylPlayerAnimator.SetBool (Constants.VinylplayeranimatorTapToTempoOn, true);
  }

  public void UnhighlightPlayer ()
  {
    if (!_vinylPlayerAnimator.GetBool (Constants.VinylplayeranimatorTapToTempoOn))
      return;

    _vinylPlayerAnimator.SetBool (Constants.VinylplayeranimatorTapToTempoOn, false);
  }

  public void PlayClickAnimation ()
  {
    _vinylPlayerAnimator.SetTrigger (Constants.VinylplayeranimatorClick);
  }
  public void FlashPlayer (float waitSeconds, float durationSeconds)
  {
    // The flasher is optional: GetComponent in Start leaves this null when none is attached, and
    // the flash request is then ignored.
    if (_myObjectFlasher == null)
      return;
    
    _myObjectFlasher.FlashObject (waitSeconds, durationSeconds);
  }
}
