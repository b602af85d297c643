/*
 * Record detail panel: the static Show opens the menu and fills it from an upgradeable record with
 * artwork, names, level, upgrade progress, rarity and type, description, reach and impact, and
 * color. Upgrade progress is read from UpgradeHandler's RequiredCopiesToUp indexed by the current
 * level; a level at or past that array's length hides the slider and the upgrade button. Pressing
 * upgrade asks UpgradeHandler to upgrade, and on success reloads this panel with the fresh record
 * data and refreshes the home screen, active bag record and store when they exist.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


public class InfoMenu : Menu<InfoMenu>
{
    private Constants.UpgradeableRecord _record;

    [Header("Info Elements")] 
    [SerializeField] private Image _recordSprite;
    [SerializeField] private Text _artistSongText;
    [SerializeField] private Text _levelText;
    [SerializeField] private Image _upgradeArrowImage;
    [SerializeField] private Image _upgradeFillmentImage;
    [SerializeField] private Text _upgradeFillmentText;
    [SerializeField] private Slider _upgradeFillmentSlider;
    [SerializeField] private Text _rarityText;
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text _reachAmountText;
    [SerializeField] private Text _reachUpAmountText;
    [SerializeField] private Image _impactImage;
    [SerializeField] private Text _impactAmountText;
    [SerializeField] private Text _impactUpAmountText;
    [SerializeField] private Image _colorImage;
    [SerializeField] private Text _colorText;
    [SerializeField] private Text _otherInfoText;
    [SerializeField] private Button _upgradeButton;

    [Header("Sprites")]
    [SerializeField] private Sprite[] _impactSprites;
    [SerializeField] private Sprite[] _colorSprites;
    [SerializeField] private Sprite _buttonSprite;

    [Header("Colors")] 
    [SerializeField] private Color _inactiveButtonColor;
    [SerializeField] private Color _inactiveTextColor;

    private void SetupInfo(Constants.UpgradeableRecord record)
    {
        _record = record;
        Color recordColor = SupportClass.ResolveColor(_record.Record.RecordAndDancerColor);

        _recordSprite.sprite = _record.Record.RecordSprite;

        _artistSongText.text =
        _record.Record.Artist + "\n" +
        _record.Record.SongName;

        _levelText.text =
            "LvL\n" +
            _record.UpgradeData.Level;

        // The level is used as the index into the required-copies table; with a table of length 3,
        // levels 0 to 2 show progress and level 3 takes the else branch.
        if (_record.UpgradeData.Level < Singleton<UpgradeHandler>.Instance.RequiredCopiesToUp.Length)
        {
            var currentCopies = _record.UpgradeData.OwnedCopies;
            var requiredCopies =  Singleton<UpgradeHandler>.Instance.RequiredCopiesToUp[_record.UpgradeData.Level];
            
            _upgradeArrowImage.color = recordColor;
            _upgradeFillmentImage.color = recordColor;
            _upgradeFillmentText.text =
                currentCopies +
                "/" +
                requiredCopies;
            _upgradeFillmentSlider.maxValue = requiredCopies;
            // Clamped so surplus copies only fill the bar; 7 owned of 5 required shows "7/5" with
            // a full slider.
            _upgradeFillmentSlider.value = Mathf.Clamp(currentCopies, 0, requiredCopies);
            _upgradeFillmentSlider.gameObject.SetActive(true);
            
            // Enough copies enables the button and shows the per-level gains the upgrade would
            // add.
            if (currentCopies >= requiredCopies)
            {
                _upgradeButton.interactable = true;
                var buttonImage = _upgradeButton.image;
                buttonImage.sprite = _buttonSprite;
                buttonImage.type = Image.Type.Sliced;
                buttonImage.color = Color.white;
                _upgradeButton.GetComponentInChildren<Text>().color = new Color32(207, 252, 188, 255);
                
                //Update possible upgrade ups. Only shown on upgradeable items
                _reachUpAmountText.text =
                    _record.UpgradeMultipliers.ReachMultiplier.ToString("+0.#");
                _impactUpAmountText.text =
                    _record.UpgradeMultipliers.ImpactMultiplier.ToString("+0.#");
            }
            else
            {
                // Not enough copies yet: the button stays visible but inactive, and the gain texts
                // are cleared.
                _upgradeButton.interactable = false;
                var buttonImage = _upgradeButton.image;
                buttonImage.sprite = null;
                buttonImage.type = Image.Type.Sliced;
                buttonImage.color = _inactiveButtonColor;
                _upgradeButton.GetComponentInChildren<Text>().color = _inactiveTextColor;
                
                _reachUpAmountText.text = string.Empty;
                _impactUpAmountText.text = string.Empty;
            }
            
            _upgradeButton.gameObject.SetActive(true);
        }
        else
        {
            _upgradeFillmentSlider.gameObject.SetActive(false);
            _upgradeButton.gameObject.SetActive(false);
            _reachUpAmountText.text = string.Empty;
            _impactUpAmountText.text = string.Empty;
        }
        
        // Rarity and type enum names joined and uppercased into one label.
        _rarityText.text = (_record.Record.RecordRarity + " " + _record.Record.RecordType + " record").ToUpper();
        _descriptionText.text = SupportClass.ResolveRecordDescription(_record.Record.RecordType);

        // Shown value is base stat plus multiplier times level, e.g. base 10, multiplier 1.5,
        // level 2 gives 13; invariant culture keeps '.' as the decimal mark.
        _reachAmountText.text =
            (Singleton<RecordValues>.Instance.GetRecordStats(_record.Record).Reach +
             (_record.UpgradeMultipliers.ReachMultiplier * _record.UpgradeData.Level)).ToString(CultureInfo.InvariantCulture);
        // The color enum's integer value indexes the sprite arrays, so they need one entry per
        // color in enum order.
        _impactImage.sprite = _impactSprites[(int) _record.Record.RecordAndDancerColor];
        _impactAmountText.text =
            (Singleton<RecordValues>.Instance.GetRecordStats(_record.Record).Impact +
             (_record.UpgradeMultipliers.ImpactMultiplier * _record.UpgradeData.Level)).ToString(CultureInfo.InvariantCulture);

        _colorImage.sprite = _colorSprites[(int) _record.Record.RecordAndDancerColor];
        _colorText.text = _record.Record.RecordAndDancerColor.ToString();
        _colorText.color = recordColor;

        _otherInfoText.text = _record.Record.Artist + " - " + _record.Record.SongName;

        TutorialChecker.Instance.CheckTutorialStatusFor(Constants.TutorialStages.Insights);
    }

    public void OnUpgradeButtonPressed()
    {
        var result = Singleton<UpgradeHandler>.Instance.UpgradeRecord(_record);
        if (result)
        {
            // The record is fetched again because the upgrade changed its level and copies.
            SetupInfo(Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(_record.Record));
            // Each screen is refreshed only if it exists, since the panel can be opened when they
            // are not.
            if (HomeMenu.Instance != null)
            {
                HomeMenu.Instance.RefreshCollectionAndBags();
            }

            if (BagActiveRecordHandler.Instance != null)
            {
                BagActiveRecordHandler.Instance.Refresh();
            }

            if (Store.Instance != null)
            {
                Store.Instance.UpdateDataForRecord(_record.Record.RecordID);
            }
        }
    }

    public static void Show(Constants.UpgradeableRecord record)
    {
        // The menu is opened first, then filled through Instance.
        Open();
        Instance.SetupInfo(record);
    }

    public static void Hide()
    {
        Close();
    }
}
