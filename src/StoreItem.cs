/*
 * Drives one shop tile: it fills the tile's texts, images and button from a store item asset and
 * tracks how many units of a record are in stock. Store calls SetupStoreItem first, then
 * AddToStock, RemoveFromStock or SetupStock to change the count. The stock methods read
 * _storeItemData, so they need setup with a non-null asset. InStore switches between a shop tile,
 * whose click opens Store's buy dialog, and a tile outside the shop, whose record click opens the
 * info menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _infoText;
    [SerializeField] private Text _priceText;
    [SerializeField] private Image _priceImage;
    [SerializeField] private Text _outOfStockText;
    [SerializeField] private Image _itemImage;
    [SerializeField] private Button _button;
    [SerializeField] private Text _stockAmountText;

    [SerializeField] private Sprite _cashSprite;
    [SerializeField] private Sprite _gemSprite;
    [SerializeField] private Color32 _infoColorRecord;
    [SerializeField] private Color32 _infoColorGemsToCash;
    
    [SerializeField] private GameObject _freebieParent;
    [SerializeField] private int _fontSizeRecord = 20;
    [SerializeField] private int _fontSizeGemsToCash = 20;

    [SerializeField] 
    private UpgradeBarHandler _upgradeBar;

    private StoreItemScriptableObject _storeItemData;
    private int _stock;

    /// <summary>
    /// When false, the tile is used outside the shop: only record and freebie tiles get an enabled
    /// button, and their clicks show record info instead of buying.
    /// </summary>
    public bool InStore = true;

    public StoreItemScriptableObject StoreItemData => _storeItemData;
    public int Stock => _stock;

    /// <summary>
    /// A null asset is stored and the method returns early, leaving the earlier visuals and InStore
    /// unchanged. Each StoreItemType writes its own set of fields; an unknown type or currency
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetupStoreItem(StoreItemScriptableObject storeItemData, bool inStore)
    {
        _storeItemData = storeItemData;

        if (_storeItemData == null)
            return;

        InStore = inStore;

        switch (_storeItemData.StoreItemType)
        {
            // Record tiles start out of stock, with the button off and the price hidden until
            // stock is added.
            case Constants.StoreItemTypes.Record:
                _nameText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.Artist;
                _nameText.color = SupportClass.ResolveColor(((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordAndDancerColor);
                _infoText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordRarity.ToString();
                _infoText.fontSize = _fontSizeRecord;
                _infoText.color = _infoColorRecord;
                _itemImage.sprite = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordSprite;
                _outOfStockText.gameObject.SetActive(true);
                _stockAmountText.text = string.Empty;
                _button.enabled = false;
                _priceText.gameObject.SetActive(false);
                
                _upgradeBar.gameObject.SetActive(true);
                _upgradeBar.SetupUpgradeBar(((StoreItemRecordScriptableObject)_storeItemData).RecordData);
                break;
            case Constants.StoreItemTypes.CashFromGems:
                // The gig count is joined directly to ItemName with no separator.
                _nameText.text = ((StoreItemGemsToCashScriptableObject)_storeItemData).GigsWorthOfCash + ((StoreItemGemsToCashScriptableObject)_storeItemData).ItemName;
                _itemImage.sprite = ((StoreItemGemsToCashScriptableObject)_storeItemData).Sprite;
                _outOfStockText.gameObject.SetActive(false);
                _stockAmountText.text = string.Empty;
                _priceText.text = _storeItemData.Price.ToString();
                _button.enabled = true;
                // The cash shown is the highest unlocked gig reward times GigsWorthOfCash, so a
                // reward of 500 and 3 gigs gives 1500. It is computed once here and reflects the
                // reward at setup time.
                var worth =
                    Singleton<GameDataHandler>.Instance.GetHighestUnlockedGigReward() *
                    ((StoreItemGemsToCashScriptableObject)_storeItemData).GigsWorthOfCash;
                _infoText.text = worth.ToString();
                _infoText.fontSize = _fontSizeGemsToCash;
                _infoText.color = _infoColorGemsToCash;
                break;
            case Constants.StoreItemTypes.GemsFromIAP:
                _nameText.text = ((StoreItemIAPScriptableObject)_storeItemData).ItemName;
                _itemImage.sprite = ((StoreItemIAPScriptableObject)_storeItemData).Sprite;
                _outOfStockText.gameObject.SetActive(false);
                _stockAmountText.text = string.Empty;
                _button.enabled = true;
                _infoText.fontSize = _fontSizeGemsToCash;
                _infoText.color = _infoColorGemsToCash;
                _infoText.text = ((StoreItemIAPScriptableObject)_storeItemData).AmountOfGems.ToString();
                // The price text uses IAPHandler's localized price for the product ID rather than
                // the asset's Price.
                _priceText.text = Singleton<IAPHandler>.Instance.GetLocalizedPriceForProductId(((StoreItemIAPScriptableObject)_storeItemData).ProductID);
                break;
            case Constants.StoreItemTypes.Freebie:
                _nameText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.Artist;
                _nameText.color = SupportClass.ResolveColor(((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordAndDancerColor);
                _infoText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordRarity.ToString();
                _infoText.fontSize = _fontSizeRecord;
                _infoText.color = _infoColorRecord;
                _itemImage.sprite = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordSprite;
                _outOfStockText.gameObject.SetActive(false);
                _stockAmountText.text = string.Empty;
                _button.enabled = true;
                _priceText.gameObject.SetActive(false);
                
                // The freebie marker appears only on tiles inside the shop.
                if(InStore)
                    _freebieParent.SetActive(true);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        
        switch (_storeItemData.CurrencyType)
        {
            case Constants.CurrencyTypes.Cash:
                _priceImage.sprite = _cashSprite;
                break;
            case Constants.CurrencyTypes.Gems:
                _priceImage.sprite = _gemSprite;
                break;
            // IAP and video ad prices have no currency icon, so the image is turned off.
            case Constants.CurrencyTypes.IAP:
                _priceImage.enabled = false;
                break;
            case Constants.CurrencyTypes.VideoAd:
                _priceImage.enabled = false;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        // Outside the shop, this overrides the button state chosen above.
        if (!InStore)
        {
            switch (_storeItemData.StoreItemType)
            {
                case Constants.StoreItemTypes.Record:
                case Constants.StoreItemTypes.Freebie:
                    _button.enabled = true;
                    break;
                case Constants.StoreItemTypes.CashFromGems:
                case Constants.StoreItemTypes.GemsFromIAP:
                    _button.enabled = false;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Only record tiles carry stock; for any other type this does nothing. Each call adds one unit
    /// and makes the tile buyable, so two calls show x2.
    /// </summary>
    public void AddToStock()
    {
        if (_storeItemData.StoreItemType != Constants.StoreItemTypes.Record)
            return;
        
        _stock++;

        _button.enabled = true;

        _priceText.text = _storeItemData.Price.ToString();
        _priceText.gameObject.SetActive(true);
        _outOfStockText.gameObject.SetActive(false);
        _stockAmountText.text = "x" + _stock;
    }
    
    /// <summary>
    /// At zero or below, the tile switches to out of stock and its button is disabled. Store calls
    /// this only after GameDataHandler confirms a purchase.
    /// </summary>
    public void RemoveFromStock()
    {
        if (_storeItemData.StoreItemType != Constants.StoreItemTypes.Record)
            return;
        
        _stock--;

        if (_stock > 0)
        {
            _button.enabled = true;
            _priceText.text = _storeItemData.Price.ToString();
            _priceText.gameObject.SetActive(true);
            _outOfStockText.gameObject.SetActive(false);
            _stockAmountText.text = "x" + _stock;
        }
        else
        {
            _button.enabled = false;
            _priceText.gameObject.SetActive(false);
            _outOfStockText.gameObject.SetActive(true);
            _stockAmountText.text = string.Empty;
        }
    }

    /// <summary>
    /// Sets the count directly instead of incrementing it; Store passes 0 here to reset records
    /// before a restock draw.
    /// </summary>
    public void SetupStock(int stock)
    {
        if (_storeItemData.StoreItemType != Constants.StoreItemTypes.Record)
            return;
        
        _stock = stock;
        _outOfStockText.gameObject.SetActive(false);
        _stockAmountText.text = "x" + _stock;
        _priceText.text = _storeItemData.Price.ToString();
        _priceText.gameObject.SetActive(true);
    }

    /// <summary>
    /// In the shop, the click passes the asset and current stock to Store. Outside it, record and
    /// freebie tiles open the info menu with the upgradeable form of their record, and currency
    /// offers do nothing.
    /// </summary>
    public void ItemClick()
    {
        if (InStore)
        {
            Singleton<Store>.Instance.StoreItemClicked(_storeItemData, _stock);
        }
        else
        {
            switch (_storeItemData.StoreItemType)
            {
                case Constants.StoreItemTypes.Record:
                case Constants.StoreItemTypes.Freebie:
                    InfoMenu.Show(
                        Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(((StoreItemRecordScriptableObject)_storeItemData)
                            .RecordData));
                    break;
                case Constants.StoreItemTypes.CashFromGems:
                    break;
                case Constants.StoreItemTypes.GemsFromIAP:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
            
        }
    }

    /// <summary>
    /// Only an active bar is refreshed; SetupStoreItem activates it for record tiles.
    /// </summary>
    public void UpdateData()
    {
        if(_upgradeBar.isActiveAndEnabled)
            _upgradeBar.UpdateBar();
    }
    
}
