/*
 * Builds and runs the in-game shop screen. It covers record tiles with daily stock, gems-to-cash
 * offers, in-app purchase products and bundles, plus a countdown header. SetupStore fills every
 * section from inspector data and the IAPHandler. GameDataHandler decides which records get stock
 * each day, which freebies exist, and whether a purchase or restock is paid for. Tiles call back
 * into StoreItemClicked to open the buy dialog, and BuyItem updates the matching tile's stock
 * after a successful purchase. Each section keeps two lists, the spawned GameObjects to destroy
 * and their StoreItem components to search, and its Clear method resets both before rebuilding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Store : Singleton<Store>
{
    [SerializeField] private GameObject _storeItemPrefab;
    [SerializeField] private GameObject _bundleItemPrefab;
    [SerializeField] private BuyDialogScript _buyDialog;

    [Header("Records Items")]
    [SerializeField] private ScrollRectEx _recordsScrollRect;
    [SerializeField] private List<StoreItemRecordScriptableObject> _itemsForSale;
    /// <summary>
    /// SetupRecords fills these two lists together, one entry per element of _itemsForSale, so the
    /// same index in both refers to the same tile.
    /// </summary>
    private List<GameObject> _itemsDisplayed = new List<GameObject>();
    private List<StoreItem> _storeRecords = new List<StoreItem>();
    
    [Header("Gems To Cash Items")]
    [SerializeField] private ScrollRectEx _gemsToCashScrollRect;
    [SerializeField] private List<StoreItemGemsToCashScriptableObject> _gemsToCashItemsForSale;
    [SerializeField] private RectTransform _gemsCashContent;
    private List<GameObject> _gemsToCashItemsDisplayed = new List<GameObject>();
    private List<StoreItem> _gemsToCashStoreItems = new List<StoreItem>();
    
    [Header("IAP Items")]
    private List<GameObject> _IAPItemsDisplayed = new List<GameObject>();
    private List<StoreItem> _IAPStoreItems = new List<StoreItem>();
    
    [Header("Bundle Items")]
    [SerializeField] private RectTransform _bundleContent;
    /// <summary>
    /// The first bundle from IAPHandler goes under _firstBundleContent; every later bundle goes
    /// under _bundleContent.
    /// </summary>
    [SerializeField] private RectTransform _firstBundleContent;
    private List<GameObject> _bundleItemsDisplayed = new List<GameObject>();
    private List<BundleStoreItem> _bundleStoreItems = new List<BundleStoreItem>();
    
    [Header("Red Shakes")]
    [SerializeField] private RedShakeScript _redShakeCash;
    [SerializeField] private RedShakeScript _redShakeGems;
    
    [Header("Draw Related")]
    [SerializeField] private float _percentageToDrawFromAllRecords;
    
    [Header("Freebie Related")]
    [SerializeField] private int _amountOfFreebies;
    private List<StoreItem> _freebieStoreItems = new List<StoreItem>();

    [Header("Restock Related")] 
    [SerializeField] private Text _headerText;
    [SerializeField] private Constants.CurrencyTypes _restockCurrency = Constants.CurrencyTypes.Gems;
    [SerializeField] private int _restockPrice = 20;
    /// <summary>
    /// Holds the moment UpdateHeader last ran; HeaderTimerLoop compares its minute with the current
    /// one to decide whether to redraw the countdown.
    /// </summary>
    private DateTime _tempDealsTime;

    public BuyDialogScript BuyDialog => _buyDialog;

    /// <summary>
    /// Gems-to-cash tiles are spawned before IAP tiles, so the IAP products are appended after them
    /// in the shared container. The header coroutine starts last and runs while this component's
    /// GameObject stays active.
    /// </summary>
    public void SetupStore()
    {
        SetupRecords();
        SetupGemsToCash();
        SetupIAPs();
        SetupBundles();

        StartCoroutine(HeaderTimerLoop());
    }

    /// <summary>
    /// Rebuilds the records section: one tile per sale record, all starting out of stock.
    /// GetDailyRecordDeals then gives stock to the drawn records, OrganizeRecords moves stocked
    /// tiles to the top, and freebie tiles are inserted above everything.
    /// </summary>
    private void SetupRecords()
    {
        ClearRecords();

        foreach (var item in _itemsForSale)
        {
            var newDisplay = Instantiate(_storeItemPrefab, _recordsScrollRect.content);
            _itemsDisplayed.Add(newDisplay);
            
            var newStoreItem = newDisplay.GetComponent<StoreItem>();
            // Records begin with zero stock and a disabled button; only the deal draw below makes
            // them buyable.
            newStoreItem.SetupStoreItem(item, true);
            _storeRecords.Add(newStoreItem);
        }
        
        GetDailyRecordDeals();
        
        OrganizeRecords();
        
        SetupFreebieRecord();
    }

    /// <summary>
    /// Destroy only removes objects at the end of the frame, so the tracking lists are replaced at
    /// once to keep later lookups in the same frame from finding the old tiles.
    /// </summary>
    private void ClearRecords()
    {
        if (_itemsDisplayed.Count > 0)
        {
            foreach (var item in _itemsDisplayed)
            {
                Destroy(item);
            }
            _itemsDisplayed = new List<GameObject>();
        }

        if (_storeRecords.Count > 0)
        {
            _storeRecords = new List<StoreItem>();
        }
    }
    
    /// <summary>
    /// Sorts by ascending stock and moves each stocked tile to sibling index 0 in turn, so the tile
    /// with the most stock ends on top. Example: stocks 0, 2, 1 sort to 0, 1, 2; the tile with 1
    /// moves to the top, then the tile with 2 moves above it, giving 2, 1, and the out-of-stock
    /// tile below them.
    /// </summary>
    private void OrganizeRecords()
    {
        var orderedRecords = _storeRecords.OrderBy(x => x.Stock).ToList();
        
        foreach (var storeRecord in orderedRecords)
        {
            if (storeRecord.Stock > 0)
                storeRecord.transform.SetSiblingIndex(0);
        }
    }

    /// <summary>
    /// Passes every sale record to GameDataHandler, which returns the IDs drawn for today, or a
    /// fresh draw when restock is true. Each returned ID adds one unit to its tile, so an ID listed
    /// twice gives stock 2. Every ID must belong to a tile in _storeRecords, because the Find
    /// result is dereferenced directly.
    /// </summary>
    private void GetDailyRecordDeals(bool restock = false)
    {
        var amountOfRecords = Mathf.RoundToInt(_storeRecords.Count * _percentageToDrawFromAllRecords);
        var allRecords = new List<RecordScriptableObject>();
        foreach (var item in _storeRecords)
        {
            // The cast relies on _storeRecords holding only record tiles, which holds because
            // SetupRecords fills it from _itemsForSale alone.
            allRecords.Add(((StoreItemRecordScriptableObject)item.StoreItemData).RecordData);
        }

        var allRecordDeals = Singleton<GameDataHandler>.Instance.GetDailyRecordDeals(amountOfRecords, allRecords, _amountOfFreebies, restock);
        foreach (var recordDealId in allRecordDeals.DailyRecordDeals)
        {
            _storeRecords.Find(x => 
                ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID== recordDealId).AddToStock();
        }
    }

    /// <summary>
    /// Restock calls this before a new draw because AddToStock only increments; without zeroing,
    /// the old counts would add to the new ones.
    /// </summary>
    private void ClearRecordStock()
    {
        foreach (var record in _storeRecords)
        {
            record.SetupStock(0);
        }

        ClearFreebies();
    }

    /// <summary>
    /// Creates a tile for each freebie ID that GameDataHandler reports, each backed by a record
    /// item created at runtime and paid with a video ad. Freebie tiles are tracked only in
    /// _freebieStoreItems, not _itemsDisplayed, and are placed at sibling index 0 so they sit above
    /// the stocked records.
    /// </summary>
    private void SetupFreebieRecord()
    {
        var freebieIDs = Singleton<GameDataHandler>.Instance.GetFreebieIDs();
        
        if (freebieIDs == null || freebieIDs.Count <= 0)
            return;
        
        var freebies = new List<RecordScriptableObject>();
        foreach (var freebieId in freebieIDs)
        {
            // Each freebie ID is expected to match a record in _itemsForSale; reusing that item's
            // RecordData makes the freebie show the same record.
            freebies.Add(_itemsForSale.Find(x => x.RecordData.RecordID == freebieId).RecordData);
        }

        if(freebies.Count <= 0)
            return;
        
        foreach (var freebie in freebies)
        {
            var newFreebie = ScriptableObject.CreateInstance<StoreItemRecordScriptableObject>();
            newFreebie.RecordData = freebie;
            newFreebie.CurrencyType = Constants.CurrencyTypes.VideoAd;
            newFreebie.StoreItemType = Constants.StoreItemTypes.Freebie;
            

            var newDisplay = Instantiate(_storeItemPrefab, _recordsScrollRect.content);
            newDisplay.transform.SetSiblingIndex(0);
            
            var freebieItem = newDisplay.GetComponent<StoreItem>();
            _freebieStoreItems.Add(freebieItem);
            freebieItem.SetupStoreItem(newFreebie, true);
        }
    }

    /// <summary>
    /// Refreshes the regular tile for the same record first, then takes the freebie tile out of the
    /// list and destroys it, so the earned freebie leaves the shop.
    /// </summary>
    public void FreebieEarned(int freebieID)
    {
        UpdateDataForRecord(freebieID);
        
        var freebie = _freebieStoreItems.Find(x => ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID == freebieID);
        _freebieStoreItems.Remove(freebie);
        Destroy(freebie.gameObject);
    }

    private void ClearFreebies()
    {
        if (_freebieStoreItems.Count <= 0) 
            return;
        
        foreach (var freebie in _freebieStoreItems)
        {
            Destroy(freebie.gameObject);
        }

        _freebieStoreItems = new List<StoreItem>();
    }

    /// <summary>
    /// Spawns one tile per gems-to-cash offer and skips null inspector entries.
    /// </summary>
    private void SetupGemsToCash()
    {
        ClearGemsToCash();
        
        foreach (var item in _gemsToCashItemsForSale)
        {
            if (item == null) 
                continue;
            
            var newDisplay = Instantiate(_storeItemPrefab, _gemsCashContent);
            _gemsToCashItemsDisplayed.Add(newDisplay);
            
            var newStoreItem = newDisplay.GetComponent<StoreItem>();
            newStoreItem.SetupStoreItem(item, true);
            _gemsToCashStoreItems.Add(newStoreItem);
        }
    }

    private void ClearGemsToCash()
    {
        if (_gemsToCashItemsDisplayed.Count > 0)
        {
            foreach (var item in _gemsToCashItemsDisplayed)
            {
                Destroy(item);
            }
            _gemsToCashItemsDisplayed = new List<GameObject>();
        }

        if (_gemsToCashStoreItems.Count > 0)
        {
            _gemsToCashStoreItems = new List<StoreItem>();
        }
    }

    /// <summary>
    /// When IAP is not initialized, the section is only cleared and stays empty.
    /// </summary>
    private void SetupIAPs()
    {
        ClearIAPs();
        
        if(!IAPHandler.IsInitialized())
            return;
        
        foreach (var item in Singleton<IAPHandler>.Instance.IapProducts)
        {
            if (item == null) 
                continue;
            
            var newDisplay = Instantiate(_storeItemPrefab, _gemsCashContent);
            _IAPItemsDisplayed.Add(newDisplay);
            
            var newStoreItem = newDisplay.GetComponent<StoreItem>();
            newStoreItem.SetupStoreItem(item, true);
            _IAPStoreItems.Add(newStoreItem);
        }
    }

    private void ClearIAPs()
    {
        if (_IAPItemsDisplayed.Count > 0)
        {
            foreach (var item in _IAPItemsDisplayed)
            {
                Destroy(item);
            }
            _IAPItemsDisplayed = new List<GameObject>();
        }
        
        if (_IAPStoreItems.Count > 0)
        {
            _IAPStoreItems = new List<StoreItem>();
        }
    }

    /// <summary>
    /// A queue lets the first bundle be taken for the featured slot, so the loop covers only the
    /// rest. Queue.Dequeue throws on an empty queue, so IapBundles needs at least one entry here.
    /// </summary>
    private void SetupBundles()
    {
        ClearBundles();
        
        if(!IAPHandler.IsInitialized())
            return;

        var bundleQueue = new Queue<StoreItemIAPScriptableObject>(Singleton<IAPHandler>.Instance.IapBundles);

        var firstBundle = bundleQueue.Dequeue();
        if (firstBundle != null)
        {
            var newFirstDisplay = Instantiate(_bundleItemPrefab, _firstBundleContent);
            _bundleItemsDisplayed.Add(newFirstDisplay);

            var newFirstStoreItem = newFirstDisplay.GetComponent<BundleStoreItem>();
            newFirstStoreItem.SetupBundleItem(firstBundle as StoreItemBundleScriptableObject, true);
            _bundleStoreItems.Add(newFirstStoreItem);
        }

        foreach (var item in bundleQueue)
        {
            if (item == null) 
                continue;

            var newDisplay = Instantiate(_bundleItemPrefab, _bundleContent);
            _bundleItemsDisplayed.Add(newDisplay);

            var newStoreItem = newDisplay.GetComponent<BundleStoreItem>();
            newStoreItem.SetupBundleItem(item as StoreItemBundleScriptableObject, true);
            _bundleStoreItems.Add(newStoreItem);
        }
    }

    private void ClearBundles()
    {
        if (_bundleItemsDisplayed.Count > 0)
        {
            foreach (var item in _bundleItemsDisplayed)
            {
                Destroy(item);
            }
            _bundleItemsDisplayed = new List<GameObject>();
        }

        if (_bundleStoreItems.Count > 0)
        {
            _bundleStoreItems = new List<BundleStoreItem>();
        }
    }

    /// <summary>
    /// Non-record tiles pass a stock of 0, since only record tiles ever change their count.
    /// </summary>
    public void StoreItemClicked(StoreItemScriptableObject storeItemData, int stockCount = 0)
    {
        _buyDialog.SetupDialogItem(storeItemData, stockCount);
    }

    /// <summary>
    /// GameDataHandler performs the purchase and reports success. On failure the cash or gems
    /// display shakes, depending on the currency; IAP and video ad failures show nothing here. On
    /// success only record purchases change the shop: the matching tile loses one unit and
    /// refreshes its upgrade bar. The result is returned to the caller.
    /// </summary>
    public bool BuyItem(StoreItemScriptableObject storeItemData)
    {
        var gotBought = Singleton<GameDataHandler>.Instance.BuyItem(storeItemData);

        if (!gotBought)
        {
            switch (storeItemData.CurrencyType)
            {
                case Constants.CurrencyTypes.Cash:
                    if(_redShakeCash != null)
                        _redShakeCash.RedShake();
                    break;
                case Constants.CurrencyTypes.Gems:
                    if(_redShakeGems != null)
                        _redShakeGems.RedShake();
                    break;
                case Constants.CurrencyTypes.IAP:
                    break;
                case Constants.CurrencyTypes.VideoAd:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        else
        {
            switch (storeItemData.StoreItemType)
            {
                case Constants.StoreItemTypes.Record:
                    var storeRecordItem = _storeRecords.Find(x =>
                        ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID ==
                        ((StoreItemRecordScriptableObject)storeItemData).RecordData.RecordID);
                    storeRecordItem.RemoveFromStock();
                    storeRecordItem.UpdateData();
                    break;
            }
        }

        return gotBought;
    }
    
    /// <summary>
    /// Refreshes the record's tile and, while the buy dialog is showing, the dialog as well; the ID
    /// must match a tile in _storeRecords.
    /// </summary>
    public void UpdateDataForRecord(int recordId)
    {
        var storeRecordItem = _storeRecords.Find(x =>
            ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID ==
            recordId);
        
        storeRecordItem.UpdateData();
        
        if (_buyDialog.isActiveAndEnabled)
        {
            _buyDialog.UpdateData();
        }
    }

    /// <summary>
    /// Polls every 25 seconds but redraws only when the minute differs from the last update.
    /// Because the interval is shorter than a minute, each new minute appears at most 25 seconds
    /// late.
    /// </summary>
    private IEnumerator HeaderTimerLoop()
    {
        UpdateHeader();
        while (true)
        {
            yield return new WaitForSeconds(25);
            if(DateTime.Now.Minute != _tempDealsTime.Minute)
                UpdateHeader();
        }
    }
    private void UpdateHeader()
    {
        _tempDealsTime = DateTime.Now;
        // The countdown targets 23:59 today, one minute before midnight. At 22:30 the span is 1
        // hour 29 minutes, shown as 1h 29min.
        var endOfTimer =
            new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(1).AddMinutes(-1);
        var timeSpan = endOfTimer - DateTime.Now;
        _headerText.text = "New stock in: " + timeSpan.GetTimeHoursMinutesAsString();
    }

    public void OnClickRestockButton()
    {
       Restock();
    }

    /// <summary>
    /// GameDataHandler charges the restock price in the configured currency. If paid, the record
    /// tiles are kept and only restocked: stock and freebies are cleared, a draw runs with restock
    /// set, tiles are reordered and freebies rebuilt. If not paid, the matching currency display
    /// shakes.
    /// </summary>
    private void Restock()
    {
        var couldBeBought = Singleton<GameDataHandler>.Instance.BuyRestock(_restockCurrency, _restockPrice);

        if (couldBeBought)
        {
            ClearRecordStock();
            GetDailyRecordDeals(true);
            OrganizeRecords();
            SetupFreebieRecord();
        }
        else
        {
            switch (_restockCurrency)
            {
                case Constants.CurrencyTypes.Cash:
                    if(_redShakeCash != null)
                        _redShakeCash.RedShake();
                    break;
                case Constants.CurrencyTypes.Gems:
                    if(_redShakeGems != null)
                        _redShakeGems.RedShake();
                    break;
                case Constants.CurrencyTypes.IAP:
                    break;
                case Constants.CurrencyTypes.VideoAd:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
