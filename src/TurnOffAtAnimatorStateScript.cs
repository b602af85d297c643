/*
 * Deactivates its own GameObject as soon as the Animator's base layer is in the state named in the
 * inspector. It compares short-name hashes, with the target hash computed once in Start.
 */
using UnityEngine;

public class TurnOffAtAnimatorStateScript : MonoBehaviour {
  
  private Animator _myAnimator;
  [SerializeField] private string _desiredStateName;
  private int _desiredStateHash;

  private void Start()
  {
    _myAnimator = GetComponent<Animator> ();
    _desiredStateHash = Animator.StringToHash(_desiredStateName);
  }

  private void Update () {

    if (_myAnimator == null)
      return;

    if (_myAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == _desiredStateHash)
    {
      gameObject.SetActive (false);
    }
  }
}
