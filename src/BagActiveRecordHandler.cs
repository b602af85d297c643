/*
 * Shows a card for one record at a given screen position with its artist, rarity in the record's
 * colour, level and sprite, and hands the stored record to HomeMenu when the info or remove button
 * is clicked. Refresh redraws the card from the stored record and flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class BagActiveRecordHandler : Singleton<BagActiveRecordHandler>
{
    private Constants.UpgradeableRecord _record;
    public Constants.UpgradeableRecord Record
    {
        get { return _record; }
    }

    [SerializeField]
    private GameObject _parent;
    [SerializeField]
    private GameObject _removeButton;
    [SerializeField]
    private Text _artistNameText;
    [SerializeField]
    private Text _rarityText;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Image _recordImage;

    private Canvas _myCanvas;
    
    private bool _inBag;

    /// <summary>
    /// The remove button is shown only when inBag is true; the level text is "LvL " plus the level,
    /// e.g. level 3 gives "LvL 3".
    /// </summary>
    public void SetupActiveRecord(Constants.UpgradeableRecord record, bool inBag, Vector3 position)
    {
        GetComponent<RectTransform>().position = position;
        _parent.SetActive(true);
        _record = record;
        _inBag = inBag;

        _removeButton.SetActive(_inBag);

        _artistNameText.text = record.Record.Artist;
        _rarityText.text = record.Record.RecordRarity.ToString().ToUpper();
        _rarityText.color = SupportClass.ResolveColor(record.Record.RecordAndDancerColor);
        _recordImage.sprite = record.Record.RecordSprite;
        _levelText.text = "LvL " + record.UpgradeData.Level;
    }

    public void Hide()
    {
        _parent.SetActive(false);
    }

    public void InfoUpgradeButtonClicked()
    {
        HomeMenu.Instance.OpenInfo(_record);
    }

    public void RemoveButtonClicked()
    {
        HomeMenu.Instance.RemoveFromBag(_record.Record);
    }

    /// <summary>
    /// Update the canvas so that it appears in front of the bag
    /// </summary>
    public void UpdateCanvasSortOrder(int sortOrder)
    {
        // The Canvas is looked up on _parent on first use and then cached.
        if (_myCanvas == null)
        {
            _myCanvas = _parent.GetComponent<Canvas>();
        }
        _myCanvas.sortingOrder = sortOrder;
    }

    public void Refresh()
    {
        // Keeps the card where it is while re-reading record data, such as a raised level.
        SetupActiveRecord(_record, _inBag, GetComponent<RectTransform>().position);
    }
}
