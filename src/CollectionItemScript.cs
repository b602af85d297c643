/*
 * Draws one record slot, either in the collection or in a bag, from an upgradeable record. Setting
 * Record redraws the slot at once. An empty slot gets the empty sprite and hides its data. Clicks
 * are forwarded to HomeMenu with the slot's bag position, and the clickable marker shows whether a
 * tap would insert a record or replace one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class CollectionItemScript : MonoBehaviour
{
    private Constants.UpgradeableRecord _record;
    public Constants.UpgradeableRecord Record
    {
        get { return _record; }
        set
        {
            _record = value;
            SetupItem();
        }
    }

    [SerializeField] private Image _myImage;
    [SerializeField] private Text _rarityText;
    [SerializeField] private Text _levelText;
    [SerializeField] private Slider _fillmentSlider;
    [SerializeField] private Text _fillmentText;
    [SerializeField] private Image _upgradeArrowImage;
    [SerializeField] private GameObject _dataParent;
    [SerializeField] private GameObject _clickableIndiParent;
    [SerializeField] private Image _clickableIndiImage;

    /// <summary>
    /// Marks a slot that belongs to a bag; RecordClicked then reports the parent bag index and this
    /// slot's sibling index.
    /// </summary>
    public bool InBag;

    [SerializeField] private Sprite _emptySprite;
    [SerializeField] private Sprite _replaceSprite;
    [SerializeField] private Sprite _insertSprite;

    private void SetupItem()
    {
        // The clickable marker is cleared on every redraw, so a new record never keeps an old
        // indication.
        HideClickableIndication();

        if (_record == null)
        {
            _myImage.sprite = _emptySprite;
            _dataParent.SetActive(false);
            return;
        }

        _dataParent.SetActive(true);
        var finalColor = SupportClass.ResolveColor(_record.Record.RecordAndDancerColor);

        if (_record.Record.RecordSprite != null)
        {
            _myImage.sprite = _record.Record.RecordSprite;
        }
        _rarityText.text = _record.Record.RecordRarity.ToString().ToUpper();
        _rarityText.color = finalColor;
        _levelText.text = "LvL " + _record.UpgradeData.Level;
        int ownedAmount = _record.UpgradeData.OwnedCopies;
        var requiredCopies = Singleton<UpgradeHandler>.Instance.RequiredCopiesToUp;
        // The required copies for the current level come from the upgrade table, with the level
        // clamped to its last entry; with five entries, level 7 reads index 4.
        int maxAmount = requiredCopies[Mathf.Min(_record.UpgradeData.Level, requiredCopies.Length - 1)];
        _fillmentText.text = ownedAmount + "/" + maxAmount;

        _fillmentSlider.maxValue = maxAmount;
        // The slider is clamped to the required copies, so 12 of 10 shows a full bar while the
        // text still reads 12/10.
        _fillmentSlider.value = Mathf.Clamp(ownedAmount, 0, maxAmount);
        _fillmentSlider.fillRect.GetComponent<Image>().color = finalColor;

        _upgradeArrowImage.color = finalColor;
    }

    public void RecordClicked()
    {
        if (InBag)
        {
            HomeMenu.Instance.RecordClicked(_record, InBag, transform.parent.GetComponent<UIBagHandler>().BagIndex,
                transform.GetSiblingIndex(), GetComponent<RectTransform>().position);
        }
        else
        {
            // Collection items are not in a bag, so -1 is passed for both the bag index and the
            // slot index.
            HomeMenu.Instance.RecordClicked(_record, InBag, -1, -1, GetComponent<RectTransform>().position);
        }
    }

    public void ShowClickableIndication()
    {
        _clickableIndiParent.SetActive(true);
        // An occupied slot shows the replace sprite, an empty one shows the insert sprite.
        _clickableIndiImage.sprite = (_record != null)? _replaceSprite : _insertSprite;
    }

    public void HideClickableIndication()
    {
        _clickableIndiParent.SetActive(false);
    }
}
