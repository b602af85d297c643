/*
 * Drives one record shown in a bag. Assigning RecordData either sets up its materials, colours,
 * level text and type icon, or hides every child renderer and collider when the value is null. The
 * vinyl slides open only when it has data, is not on cooldown and is not in a bag. The drag
 * handlers move it under the pointer while the gig runs unpaused. A drop that GameController
 * judges to be on a dancer closes the bags and starts a cooldown. The cooldown's coroutine counts
 * the timer down and then slides the vinyl open again. A drop anywhere else snaps the vinyl back
 * to its open spot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
// ReSharper disable InconsistentNaming
// ReSharper disable FieldCanBeMadeReadOnly.Local

public class RecordController : MonoBehaviour
{
    private Constants.UpgradeableRecord _recordData;
    /// <summary>
    /// The setter caches components before SetupRecord because SetupRecord uses those renderers. A
    /// null value skips the caching, which is why ShowInfo and the slide methods check _recordData
    /// first.
    /// </summary>
    public Constants.UpgradeableRecord RecordData
    {
        get { return _recordData; }
        set
        {
            _recordData = value;

            if (_recordData != null)
            {
                SetupComponents();

                SetupRecord();
            }
            else
            {
                SetupNull();
            }
        }
    }

    [Header("Record Info UI")]
    [SerializeField] private GameObject _infoParent;

    [SerializeField] private GameObject _canvasGameObject;

    [SerializeField] private GameObject _timerParent;
    [SerializeField] private Text _timerText;
    [SerializeField] private NicerOutline _timerImageOutline;
    [SerializeField] private NicerOutline _timerTextOutline;

    [SerializeField] private Text _levelNumberText;
    [SerializeField] private NicerOutline _levelNumberOutline;
    [SerializeField] private BestFitOutline _levelNumberShadow;
    [SerializeField] private NicerOutline _levelTextOutline;
    [SerializeField] private BestFitOutline _levelTextShadow;
    
    [SerializeField] private Sprite _clubRecordSprite;
    [SerializeField] private Sprite _radioRecordSprite;
    [SerializeField] private SpriteRenderer _recordIconSpriteRenderer;

    private MeshRenderer _recordLabelMeshRenderer;
    private Transform _vinylTransform;
    private MeshRenderer _vinylMeshRenderer;
    private Collider2D _vinylCollider2D;

    private Vector3 _distance;
    private float _posX;
    private float _posY;

    [SerializeField] private float _vinylOpenPosition = -0.0085f;
    [SerializeField] private float _vinylClosedPosition = -0.00281f;

    private bool _onCooldown;
    public bool InBag;

    /// <summary>
    /// GetComponentsInChildren includes this object, so the label renderer and the vinyl are hidden
    /// along with everything else.
    /// </summary>
    private void SetupNull()
    {
        //hide collider
        Collider2D[] colliders2D = GetComponentsInChildren<Collider2D>();
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (Collider2D collider2D in colliders2D)
        {
            collider2D.enabled = false;
        }
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = false;
        }

        HideInfo();
    }

    /// <summary>
    /// Expects the vinyl as the first child, with its own MeshRenderer and Collider2D. The label
    /// renderer sits on this object.
    /// </summary>
    private void SetupComponents()
    {
        _recordLabelMeshRenderer = GetComponent<MeshRenderer>();
        _vinylTransform = transform.GetChild(0);
        _vinylMeshRenderer = _vinylTransform.GetComponent<MeshRenderer>();
        _vinylCollider2D = _vinylTransform.GetComponent<Collider2D>();
    }

    private void SetupRecord()
    {
        _recordLabelMeshRenderer.material = _recordData.Record.RecordLabelMaterial;
        _vinylMeshRenderer.material = _recordData.Record.VinylMaterial;
        
        var recordColor = SupportClass.ResolveColor(_recordData.Record.RecordAndDancerColor);
        // Outlines use the record colour after Darken(30). Shadows use a further Darken(20) on top
        // of that.
        var darkerColor = recordColor.Darken(30);
        _levelNumberOutline.effectColor = darkerColor;
        _levelTextOutline.effectColor = darkerColor;
        var darkestColor = darkerColor.Darken(20);
        _levelNumberShadow.effectColor = darkestColor;
        _levelTextShadow.effectColor = darkestColor;

        _levelNumberText.text = _recordData.UpgradeData.Level.ToString();

        switch (_recordData.Record.RecordType)
        {
            case Constants.RecordTypes.Club:
                _recordIconSpriteRenderer.sprite = _clubRecordSprite;
                break;
            case Constants.RecordTypes.Radio:
                _recordIconSpriteRenderer.sprite = _radioRecordSprite;
                break;
            // Crossover records keep whatever icon sprite was already set. Any other unlisted type
            // throws.
            case Constants.RecordTypes.Crossover:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The tint is applied for every handled type, Crossover included.
        _recordIconSpriteRenderer.color = recordColor;

        HideInfo();
    }


    public void HideInfo()
    {
        _infoParent.SetActive(false);
    }

    public void ShowInfo()
    {
        if(_recordData==null) return;
        
        _infoParent.SetActive(true);
    }

    public void SlideVinylOpen()
    {
        if(_recordData==null) return;

        if (_onCooldown) return;

        if (InBag) return;

        // Opening shifts x only; z stays at the closed depth in both positions. The collider is
        // enabled only while open, so the vinyl can be grabbed only then.
        _vinylTransform.localPosition = new Vector3(_vinylOpenPosition, 0, _vinylClosedPosition);
        _vinylCollider2D.enabled = true;
    }

    public void SlideVinylClosed()
    {
        if(_recordData==null) return;

        _vinylTransform.localPosition = new Vector3(0, 0, _vinylClosedPosition);
        _vinylCollider2D.enabled = false;
    }

    /// <summary>
    /// The flag is set first so that SlideVinylOpen and all drag handlers refuse to act until the
    /// coroutine clears it.
    /// </summary>
    public void TurnOnCooldown()
    {
        _onCooldown = true;
        SlideVinylClosed();

        StartCooldownTimer(Singleton<RecordBagHandler>.Instance.RecordCooldownSeconds);
    }

    private void StartCooldownTimer(float cooldownSeconds)
    {
        var tempTimeSpan = TimeSpan.FromSeconds(cooldownSeconds);

        var darkerColor = SupportClass.ResolveColor(_recordData.Record.RecordAndDancerColor).Darken(30);
        _timerImageOutline.effectColor = darkerColor;
        _timerTextOutline.effectColor = darkerColor;

        _timerText.text = tempTimeSpan.GetTimeMinutesSecondsAsString();

        _timerParent.SetActive(true);
        StartCoroutine(EnumStartCooldownTimer(cooldownSeconds));
    }

    private IEnumerator EnumStartCooldownTimer(float cooldownSeconds)
    {
        float cooldownLeft = cooldownSeconds;
        // tempCooldown is the whole second last shown. For example, from 10 s the label changes to
        // 9 once cooldownLeft reaches 9.0 or below, then to 8 at 8.0. So the text updates once per
        // second, not every frame.
        int tempCooldown = (int)cooldownSeconds;

        while (cooldownLeft > 0)
        {
            cooldownLeft -= Time.deltaTime;

            if (tempCooldown - cooldownLeft >= 1)
            {
                tempCooldown = Mathf.RoundToInt(cooldownLeft);

                var tempTimeSpan = TimeSpan.FromSeconds(tempCooldown);
                _timerText.text = tempTimeSpan.GetTimeMinutesSecondsAsString();
            }

            yield return null;
        }

        // Reopening still does nothing if the record was put in a bag during the cooldown.
        _timerParent.SetActive(false);
        _onCooldown = false;
        SlideVinylOpen();
    }

    /// <summary>
    /// Stores the offset between the pointer and the vinyl's screen position, so the vinyl keeps
    /// its grab point instead of jumping to the pointer. _distance.z keeps its depth from the
    /// camera.
    /// </summary>
    public void StartVinylDrag()
    {
        if (_onCooldown) return;
        if (InBag) return;
        if (Singleton<GameController>.Instance.GigEnded) return;
        if (Singleton<GameController>.Instance.GamePaused) return;

        if (Camera.main != null)
        {
            _distance = Camera.main.WorldToScreenPoint(_vinylTransform.position);
        }

        _posX = Input.mousePosition.x - _distance.x;
        _posY = Input.mousePosition.y - _distance.y;

        Singleton<AnalyticsHandler>.Instance.RecordDragStart();
    }

    public void DraggingVinyl()
    {
        if (_onCooldown) return;
        if (InBag) return;
        if (Singleton<GameController>.Instance.GigEnded) return;
        if (Singleton<GameController>.Instance.GamePaused) return;

        // Pointer minus the stored offset, at the stored depth, converted back to world space.
        Vector3 curPosition = new Vector3(Input.mousePosition.x - _posX,
            Input.mousePosition.y - _posY, _distance.z);

        if (Camera.main != null)
        {
            _vinylTransform.position = Camera.main.ScreenToWorldPoint(curPosition);
        }
    }

    public void StopVinylDrag()
    {
        if (_onCooldown) return;
        if (InBag) return;
        if (Singleton<GameController>.Instance.GigEnded) return;
        if (Singleton<GameController>.Instance.GamePaused) return;

        // GameController decides whether the drop landed on a dancer, given this record's data.
        bool placedOnDancer = Singleton<GameController>.Instance.CheckVinylDraggedOnPlayer(_recordData);

        if (!placedOnDancer)
        {
            //replace position of vinyl
            _vinylTransform.localPosition = new Vector3(_vinylOpenPosition, 0, _vinylClosedPosition);
        }
        else
        {
            Singleton<RecordBagHandler>.Instance.CloseBags();
            TurnOnCooldown();
        }
    }
}
