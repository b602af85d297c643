/*
 * Drives one dancer through a loop of states: waiting at the wall, walking to the floor once
 * records tempt it enough, dancing while a dance meter drains, getting angry when the meter
 * empties, and walking back. Every state change goes through the DancerState setter, which reports
 * the dancer to DancerController. A coroutine updates the meter every few frames, while Update
 * watches the NavMeshAgent for arrival. The agent is enabled only during walks. SetupDancer
 * fetches the agent and may swap in an animator, so it must run before AffectDancer or any walk.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Dancer : MonoBehaviour
{
    private Constants.DancerState _dancerState;

    public Constants.DancerState DancerState
    {
        get { return _dancerState; }
        private set
        {
            _dancerState = value;
            // Each assignment is reported, even when the state does not change.
            Singleton<DancerController>.Instance.ReportState(this);
        }
    }

    public Constants.RecordAndDancerColors DancerColor { get; private set; }

    [SerializeField] private int _resistanceValue;

    [SerializeField] private int _temptationHits;

    private MeshRenderer _myMesh;
    private Material _myMaterial;

    [SerializeField] private Vector3 _myWallPosition;
    [SerializeField] private Vector3 _myDancePosition;
    private Vector3 _danceGroupCenter;

    [Header("Dance 'O' Meter")]
    [SerializeField]
    private Slider _uiDanceOMeter;
    [SerializeField]
    private Image _uiDanceOMeterBackgroundImage;
    [SerializeField]
    private Image _uiDanceOMeterFillImage;
    [SerializeField]
    private float _domDecreaseSpeed = 2;
    [SerializeField]
    private float _danceOMeter;
    [SerializeField]
    private float _domTargetValue;
    [SerializeField]
    private int _framesToWaitForUpdate = 3;

    [Header("Animating")]
    [SerializeField] private Animator _myAnimator;

    [Header("Moving")]
    private NavMeshAgent _myNavMeshAgent;

    [Header("Direction Arrow")]
    [SerializeField]
    private Image _directionArrowImage;

    private float _previousTime;
    private float _myDeltaTime;

    /// <summary>
    /// Last value pushed to the slider; starting at -1 makes the first meter update always write.
    /// </summary>
    private float _tempDoMValue = -1;

    // Use this for initialization
    private void Start()
    {
        StartCoroutine(UpdateAfterXFrames());
    }

    private void OnEnable()
    {
        // The mesh renderer is cached once, because SetupDancer colours or hides it.
        if (_myMesh == null)
        {
            _myMesh = GetComponent<MeshRenderer>();
        }
    }

    private void Update()
    {
        if (DancerState == Constants.DancerState.WalkingToFloor ||
            DancerState == Constants.DancerState.WalkingToWall)
        {
            CheckNavMeshDestinationReached();
        }

        // The direction arrow is only meaningful while dancing, so it is hidden in every other
        // state.
        if (_dancerState != Constants.DancerState.Dancing && _directionArrowImage.isActiveAndEnabled)
        {
            _directionArrowImage.enabled = false;
        }
    }

    private IEnumerator UpdateAfterXFrames()
    {
        // Random.Range on ints excludes the top, so the default 3 becomes 1 to 4 frames, spreading
        // dancer updates over different frames.
        _framesToWaitForUpdate = UnityEngine.Random.Range(_framesToWaitForUpdate - 2, _framesToWaitForUpdate + 2);
        while (true)
        {
            _previousTime = Time.time;
            for (int i = 0; i < _framesToWaitForUpdate; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // Real time across the waited frames, used as the step for the meter.
            _myDeltaTime = Time.time - _previousTime;

            if (DancerState != Constants.DancerState.Dancing) continue;
            UpdateDanceOMeter();
        }
    }

    private void UpdateDanceOMeter()
    {
        // While the audible record matches this dancer's colour, the meter is frozen and the arrow
        // hidden.
        if (Singleton<GameController>.Instance.CompareToAudibleRecordColor(DancerColor))
        {
            if (_directionArrowImage.isActiveAndEnabled)
            {
                _directionArrowImage.enabled = false;
            }
            return;
        }
        if (!_directionArrowImage.isActiveAndEnabled)
        {
            _directionArrowImage.enabled = true;
        }

        // The meter moves toward _domTargetValue at _domDecreaseSpeed per second; with speed 2 and
        // 0.1 s elapsed it drops by 0.2.
        _danceOMeter = Mathf.MoveTowards(_danceOMeter, _domTargetValue, _myDeltaTime * _domDecreaseSpeed);

        // The slider is only written when the value has moved by more than 0.1 since the last
        // write.
        if (Math.Abs(_tempDoMValue - _danceOMeter) > 0.1f)
        {
            _tempDoMValue = _danceOMeter;
            _uiDanceOMeter.value = _danceOMeter;
        }

        // A meter at zero or below sends the dancer through the angry state and back to the wall.
        if (_danceOMeter <= 0)
        {
            SendDancerToWall();
        }
    }

    public void SetupDancer(Constants.RecordAndDancerColors dancerColor, int resistanceValue, Vector3 wallPosition,
        GameObject dancerModel, Texture dancerTexture)
    {
        DancerColor = dancerColor;
        _resistanceValue = resistanceValue;
        _myWallPosition = wallPosition;

        Color c;
        switch (dancerColor)
        {
            case Constants.RecordAndDancerColors.Blue:
                c = Constants.BlueColor;
                break;
            case Constants.RecordAndDancerColors.Yellow:
                c = Constants.YellowColor;
                break;
            case Constants.RecordAndDancerColors.Pink:
                c = Constants.PinkColor;
                break;
            case Constants.RecordAndDancerColors.Cyan:
                c = Constants.CyanColor;
                break;
            default:
                throw new ArgumentOutOfRangeException("dancerColor", dancerColor, null);
        }

        // Without a model, the dancer's own mesh gets a plain material in its colour. Otherwise
        // that mesh is hidden and the model is spawned as a child with the given texture.
        if (dancerModel == null)
        {
            _myMaterial = new Material(Shader.Find("Diffuse"))
            {
                color = c
            };
            _myMesh.material = _myMaterial;
        }
        else
        {
            _myMesh.enabled = false;
            var dancerObj = Instantiate(dancerModel, transform, false);
            dancerObj.transform.localPosition = Vector3.down;
            dancerObj.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = dancerTexture;
            dancerObj.transform.localRotation = Quaternion.identity;
            _myAnimator = dancerObj.GetComponent<Animator>();
            var animatorState = _myAnimator.GetCurrentAnimatorStateInfo(0);
            // Starting the current animation at a random point keeps spawned dancers out of step.
            _myAnimator.Play(animatorState.fullPathHash, -1, UnityEngine.Random.Range(0f, 1f));
        }

        _myNavMeshAgent = GetComponent<NavMeshAgent>();

        _uiDanceOMeterFillImage.color = c;
        // Resistance is drawn from 30 to 69, replacing the value set above.
        _resistanceValue = UnityEngine.Random.Range(30, 70);
    }

    public void AffectDancer(Constants.UpgradeableRecord recordData)
    {
        // A record hit refills the meter to the record's impact plus its impact multiplier times
        // its level, e.g. 50 + 5 × 2 = 60.
        _danceOMeter = Singleton<RecordValues>.Instance.GetRecordStats(recordData.Record).Impact + (recordData.UpgradeMultipliers.ImpactMultiplier * recordData.UpgradeData.Level);
        _uiDanceOMeter.value = _danceOMeter;

        switch (DancerState)
        {
            case Constants.DancerState.Angry:
                // An angry dancer hit by a record dances again straight away, without walking.
                DancerState = Constants.DancerState.Dancing;
                _myAnimator.SetTrigger(Constants.DancerTriggerDance);
                break;
            case Constants.DancerState.Waiting:
            case Constants.DancerState.WalkingToWall:
                // Temptation adds up across hits; with TemptationHit 10 and resistance 45, the
                // fifth hit sends the dancer to the floor. Any state not listed here, such as
                // Bored or DoneDancing, throws.
                _temptationHits += recordData.Record.TemptationHit;
                if (_temptationHits >= _resistanceValue)
                {
                    SendDancerToFloor();
                }
                break;
            case Constants.DancerState.Dancing:
                break;
            case Constants.DancerState.WalkingToFloor:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SendDancerToFloor()
    {
        _temptationHits = 0;

        // A spot is requested only once; a zero position means none has been assigned yet, and
        // later trips reuse the same spot.
        if (_myDancePosition.Equals(Vector3.zero))
        {
            RequestDancingPosition();
        }

        DancerState = Constants.DancerState.WalkingToFloor;
        _myNavMeshAgent.enabled = true;
        _myNavMeshAgent.SetDestination(_myDancePosition);
        _myAnimator.SetTrigger(Constants.DancerTriggerWalk);
        // The slider shows the meter value set by the record hit that won the dancer over.
        _uiDanceOMeter.value = _danceOMeter;
    }

    private void RequestDancingPosition()
    {
        _myDancePosition = Singleton<DancefloorHandler>.Instance.GetDancePosition(DancerColor);
        _danceGroupCenter = Singleton<DancefloorHandler>.Instance.GetFacingPosition(DancerColor);
    }

    private void SendDancerToWall()
    {
        DancerState = Constants.DancerState.Angry;
        _myAnimator.SetTrigger(Constants.DancerTriggerAngry);
        StartCoroutine(WaitForAngryAnimation(_myAnimator));
    }

    private IEnumerator WaitForAngryAnimation(Animator animator)
    {
        // The length is read after a one-second wait from whatever state layer 0 is in at that
        // moment.
        yield return new WaitForSeconds(1f);
        var animationLength = animator.GetCurrentAnimatorStateInfo(0).length;
        float timer = 0;
        while (timer < animationLength)
        {
            // The wait is abandoned if a record won the dancer back while it was angry.
            if (DancerState != Constants.DancerState.Angry) yield break;
            timer += Time.deltaTime;
            yield return null;
        }
        AngryAnimationEnded();
    }

    public void AngryAnimationEnded()
    {
        // Guards against a late call after the dancer has already left the angry state.
        if (DancerState != Constants.DancerState.Angry) return;
        _myNavMeshAgent.enabled = true;
        _myNavMeshAgent.SetDestination(_myWallPosition);
        DancerState = Constants.DancerState.WalkingToWall;
        _myAnimator.SetTrigger(Constants.DancerTriggerWalk);
    }

    private void CheckNavMeshDestinationReached()
    {
        // Arrival needs three things: a finished path calculation, a remaining distance within the
        // stopping distance, and, if a path is still set, a squared speed below 0.1 (a speed under
        // about 0.32).
        if (_myNavMeshAgent.pathPending) return;

        if (!(_myNavMeshAgent.remainingDistance <= _myNavMeshAgent.stoppingDistance)) return;

        if (_myNavMeshAgent.hasPath)
        {
            if (Math.Abs(_myNavMeshAgent.velocity.sqrMagnitude) >= 0.1f) return;
        }

        if (DancerState == Constants.DancerState.WalkingToFloor)
        {
            DancerState = Constants.DancerState.Dancing;
            _myAnimator.SetTrigger(Constants.DancerTriggerDance);

            var myTransform = transform;

            var direction = _danceGroupCenter - myTransform.position;
            // The vertical part is removed so the dancer only turns around the y axis toward its
            // group centre.
            direction.y = 0;
            myTransform.rotation = Quaternion.LookRotation(direction);

            _myNavMeshAgent.enabled = false;
        }
        else if (DancerState == Constants.DancerState.WalkingToWall)
        {
            DancerState = Constants.DancerState.Waiting;
            _myAnimator.SetTrigger(Constants.DancerTriggerIdle);
            // Back at the wall, the dancer's rotation is reset and the agent is switched off until
            // the next walk.
            transform.localRotation = Quaternion.identity;
            _myNavMeshAgent.enabled = false;
        }
    }
}
