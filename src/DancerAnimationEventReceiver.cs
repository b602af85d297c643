/*
 * Forwards an animation event to the parent Dancer, finding it on first use.
 */
using UnityEngine;

public class DancerAnimationEventReceiver : MonoBehaviour
{
    private Dancer _dancerScript;

    public void AngryEnded()
    {
        // The lookup runs once and the result is cached for later events.
        if(_dancerScript == null) 
            _dancerScript = GetComponentInParent<Dancer>();
        _dancerScript.AngryAnimationEnded();
    }
}
