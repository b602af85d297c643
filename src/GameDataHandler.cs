/*
 * Holds the player's saved progress and runs the store and unlock rules on top of it. Awake loads
 * each piece of state from ES3 under its own key. Start then makes sure the starting records are
 * owned. Public methods change the in-memory fields, and most of them call SaveData, which writes
 * all eight keys again each time. Game pauses and OnDestroy also save. Other singletons are used
 * along the way: RecordBank and GigSetupHandler supply data, TextDataUpdater refreshes the UI
 * after changes, and AnalyticsHandler is told about purchases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameDataHandler : Singleton<GameDataHandler>
{
    /// <summary>
    /// Each field below starts with a default that LoadSavedData replaces only when its key exists,
    /// so a fresh install keeps these empty defaults.
    /// </summary>
    [SerializeField] private PlayerData _playerData = new PlayerData();
    [SerializeField] private List<GigData> _gigDatas = new List<GigData>();
    [SerializeField] private List<BagData> _recordBags = new List<BagData>();
    [SerializeField] private List<UpgradeData> _upgradeDatas = new List<UpgradeData>();

    [SerializeField] private DailyRecordDealsData _dailyRecordDeals = new DailyRecordDealsData();
    [SerializeField] private List<UnlockTimerData> _unlockTimerDatas = new List<UnlockTimerData>();

    [SerializeField] private List<int> _tutorialStagesDone = new List<int>();
    /// <summary>
    /// Overwritten in LoadSavedData. If no promo key is saved, the load default of DateTime.Now
    /// makes a fresh install count as having opened the promo package at load time.
    /// </summary>
    [SerializeField] private DateTime _promoPackageOpened = DateTime.Now;

    private const string PlayerDataKeyString = "PlayerData";
    private const string GigDatasKeyString = "GigDatas";
    private const string RecordBagsKeyString = "RecordBags";
    private const string UpgradeDataKeyString = "UpgradeData";
    private const string DailyRecordDealsKeyString = "DailyRecordDeals";
    private const string UnlockTimersKeyString = "UnlockTimers";
    private const string TutorialKeyString = "Tutorial";
    private const string PromoPackageString = "PromoPackage";

    #region Properties

    public PlayerData PlayerData => _playerData;
    public List<GigData> GigDatas => _gigDatas;
    public List<UpgradeData> UpgradeDatas => _upgradeDatas;

    #endregion

    #region Save/Load

    /// <summary>
    /// Loading in Awake means saved data is in place before any Start method reads it. Starting
    /// items are added later, in Start, and only after the load.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        LoadSavedData();
    }

    private void Start()
    {
        CheckStartingItemsSaved();
    }

    /// <summary>
    /// Saves only when the app is going into the paused state, not when it resumes.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveData();
        }
    }

    private void OnDestroy()
    {
        SaveData();
    }

    /// <summary>
    /// Keys are checked one by one, so a missing key leaves that field at its default without
    /// affecting the others.
    /// </summary>
    private void LoadSavedData()
    {
        //Player data
        if (ES3.KeyExists(PlayerDataKeyString))
        {
            _playerData = ES3.Load<PlayerData>(PlayerDataKeyString);
        }
        //Gig data
        if (ES3.KeyExists(GigDatasKeyString))
        {
            _gigDatas = ES3.Load(GigDatasKeyString, new List<GigData>());
        }
        //RecordBags
        if (ES3.KeyExists(RecordBagsKeyString))
        {
            _recordBags = ES3.Load<List<BagData>>(RecordBagsKeyString);
        }
        //Upgrade data
        if (ES3.KeyExists(UpgradeDataKeyString))
        {
            _upgradeDatas = ES3.Load<List<UpgradeData>>(UpgradeDataKeyString);
        }
        //Store Data
        if (ES3.KeyExists(DailyRecordDealsKeyString))
        {
            _dailyRecordDeals = ES3.Load<DailyRecordDealsData>(DailyRecordDealsKeyString);
        }

        //Unlock timer data
        if (ES3.KeyExists(UnlockTimersKeyString))
        {
            _unlockTimerDatas = ES3.Load<List<UnlockTimerData>>(UnlockTimersKeyString);
        }

        //Tutorial
        if (ES3.KeyExists(TutorialKeyString))
        {
            _tutorialStagesDone = ES3.Load<List<int>>(TutorialKeyString);
        }

        _promoPackageOpened = ES3.Load(PromoPackageString, DateTime.Now);
    }

    /// <summary>
    /// Writes every key, whatever changed. Callers that change several things therefore write the
    /// full state more than once.
    /// </summary>
    private void SaveData()
    {
        ES3.Save(PlayerDataKeyString, _playerData);
        ES3.Save(GigDatasKeyString, _gigDatas);
        ES3.Save(RecordBagsKeyString, _recordBags);
        ES3.Save(UpgradeDataKeyString, _upgradeDatas);
        ES3.Save(DailyRecordDealsKeyString, _dailyRecordDeals);
        ES3.Save(UnlockTimersKeyString, _unlockTimerDatas);
        ES3.Save(TutorialKeyString, _tutorialStagesDone);
        ES3.Save(PromoPackageString, _promoPackageOpened);
    }

    /// <summary>
    /// This happens when you start to write your name on the intro screen. Happens only once.
    /// </summary>
    /// <param name="playerName"></param>
    public void SavePlayerName(string playerName)
    {
        _playerData.Name = playerName;
        SaveData();
    }

    /// <summary>
    /// Params are the values to ADD to current, so parse negative if you want to subtract.
    /// </summary>
    public void SaveGig(int fame, int cash, GigData gigData = null)
    {
        //used to "add" to already owned
        _playerData.Fame += fame;
        _playerData.Cash += cash;

        if (gigData == null)
        {
            SaveData();
            return;
        }

        if (_gigDatas != null)
        {
            foreach (var data in _gigDatas)
            {
                if (data.ClubId == gigData.ClubId && data.GigId == gigData.GigId)
                {
                    // IndexOf finds this same element, and returning right away keeps the loop
                    // from going on after a match.
                    SaveExistingGig(_gigDatas.IndexOf(data), gigData);
                    return;
                }
            }
        }
        SaveNewGig(gigData);
    }

    private void SaveNewGig(GigData gigData)
    {
        _gigDatas.Add(gigData);
        SaveData();
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
    }

    /// <summary>
    /// Score and stars are maxed independently. For example, a saved 900 score with 2 stars plus a
    /// new 700 score with 3 stars becomes 900 and 3.
    /// </summary>
    private void SaveExistingGig(int index, GigData newGigData)
    {
        if (_gigDatas[index].Score < newGigData.Score)
        {
            _gigDatas[index].Score = newGigData.Score;
        }
        
        if (_gigDatas[index].Stars < newGigData.Stars)
        {
            _gigDatas[index].Stars = newGigData.Stars;
        }

        SaveData();
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
    }

    #endregion

    #region Records

    /// <summary>
    /// Cross-joins every bank record with every owned ID and keeps the pairs that match. The result
    /// is in RecordBank order and has one entry per owned ID that exists in the bank. IDs not in
    /// the bank are dropped.
    /// </summary>
    public List<RecordScriptableObject> OwnedRecords()
    {
        var ownedList = new List<RecordScriptableObject>();
        var bankRecords = Singleton<RecordBank>.Instance.GetRecords();

        ownedList.AddRange(bankRecords.SelectMany(record => _playerData.RecordIDs, (record, ownedId) => new { record, ownedId }).
            Where(pair => pair.ownedId == pair.record.RecordID).Select(pair => pair.record));

        return ownedList;
    }

    #endregion

    #region IAP

    /// <summary>
    /// First checks and deducts the price in the item's currency, then dispatches on the item type.
    /// IAP and video-ad currencies pass without any deduction. For those, true means the purchase
    /// or ad was requested, not that it completed. An unknown currency returns false with nothing
    /// changed or saved.
    /// </summary>
    public bool BuyItem(StoreItemScriptableObject itemToBuy)
    {
        var itemBought = false;

        switch (itemToBuy.CurrencyType)
        {
            case Constants.CurrencyTypes.Cash:
                if (itemToBuy.Price <= _playerData.Cash)
                {
                    _playerData.Cash -= itemToBuy.Price;
                    itemBought = true;
                }

                break;
            case Constants.CurrencyTypes.Gems:
                if (itemToBuy.Price <= _playerData.Gems)
                {
                    _playerData.Gems -= itemToBuy.Price;
                    itemBought = true;
                }

                break;
            case Constants.CurrencyTypes.IAP:
                itemBought = true;
                break;
            case Constants.CurrencyTypes.VideoAd:
                itemBought = true;
                break;
            default:
                return false;
        }

        if (itemBought)
        {
            switch (itemToBuy.StoreItemType)
            {
                //Don't pay because record buy only adds to player
                case Constants.StoreItemTypes.Record:
                    // The record is given here, and the price was already taken above.
                    RecordBought(((StoreItemRecordScriptableObject)itemToBuy).RecordData);
                    break;
                //Pay and add
                case Constants.StoreItemTypes.CashFromGems:
                    GetCashFromGems((StoreItemGemsToCashScriptableObject)itemToBuy);
                    break;
                case Constants.StoreItemTypes.GemsFromIAP:
                    // Nothing is granted here. IapPurchasedSuccessfully is the method that adds
                    // the gems and records for IAP item types.
                    Singleton<IAPHandler>.Instance.BuyProduct(itemToBuy as StoreItemIAPScriptableObject);
                    break;
                //Don't pay because we earned freebie
                case Constants.StoreItemTypes.Freebie:
                    // Only the ad is started here. The record itself is granted through
                    // FreebieEarned, which checks the ID against today's freebie list.
                    Singleton<AdsManager>.Instance.ShowVideoAd(Constants.AdRewards.Record, ((StoreItemRecordScriptableObject)itemToBuy).RecordData.RecordID);
                    break;
                case Constants.StoreItemTypes.BundleIAP:
                    Singleton<IAPHandler>.Instance.BuyProduct(itemToBuy as StoreItemIAPScriptableObject);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Singleton<TextDataUpdater>.Instance.UpdateTextElements();
            SaveData();
        }

        return itemBought;
    }

    /// <summary>
    /// RecordIDs holds each ID at most once, while UpgradeData counts copies. Buying a record
    /// already owned therefore adds a copy rather than a second ID.
    /// </summary>
    private void AcquireRecord(int recordID)
    {
        if (!_playerData.RecordIDs.Contains(recordID))
        {
            _playerData.RecordIDs.Add(recordID);
        }

        //Check if we own any copies
        var matched = _upgradeDatas.Find(x => x.RecordID == recordID);

        if (matched == null) //not purchased before
        {
            var upgradeData = new UpgradeData
            {
                RecordID = recordID,
                OwnedCopies = 1
            };
            _upgradeDatas.Add(upgradeData);
        }
        else
        {
            matched.OwnedCopies++;
        }

        SaveData();
    }

    public void RewardRecord(RecordScriptableObject record)
    {
        AcquireRecord(record.RecordID);

        Singleton<AnalyticsHandler>.Instance.RecordRewarded(record);
    }

    private void RecordBought(RecordScriptableObject recordData)
    {
        AcquireRecord(recordData.RecordID);

        //Remove from deals list
        _dailyRecordDeals.DailyRecordDeals.Remove(recordData.RecordID);

        SaveData();

        Singleton<AnalyticsHandler>.Instance.RecordBought(recordData);
    }

    /// <summary>
    /// Same bookkeeping as AcquireRecord, but adds amount copies at once and reports nothing to
    /// analytics. For example, a bundle giving 3 copies of a record with 2 owned leaves 5.
    /// </summary>
    private void RecordsBought(RecordScriptableObject recordData, int amount)
    {
        if (!_playerData.RecordIDs.Contains(recordData.RecordID))
        {
            _playerData.RecordIDs.Add(recordData.RecordID);
        }

        //Check if we own any copies
        var matched = _upgradeDatas.Find(x => x.RecordID == recordData.RecordID);

        if (matched == null) //not purchased before
        {
            var upgradeData = new UpgradeData
            {
                RecordID = recordData.RecordID,
                OwnedCopies = amount
            };
            _upgradeDatas.Add(upgradeData);
        }
        else
        {
            matched.OwnedCopies += amount;
        }

        SaveData();
    }

    /// <summary>
    /// Grants the record only if its ID is still in today's freebie list, and removes one
    /// occurrence afterwards. A replayed or saved-state reward for the same ID is then refused once
    /// the list runs out.
    /// </summary>
    public void FreebieEarned(int freebieID)
    {        
        if (_dailyRecordDeals.FreebieRecords.Count <= 0)
        {
            return;
        }

        //Double check player doesn't cheat. Ie saving.
        if (!_dailyRecordDeals.FreebieRecords.Contains(freebieID))
        {
            return;
        }

        AcquireRecord(freebieID);
        Singleton<Store>.Instance.FreebieEarned(freebieID);
        var record = Singleton<RecordBank>.Instance.GetRecordByID(freebieID);
        _dailyRecordDeals.FreebieRecords.Remove(freebieID);

        SaveData();

        Singleton<AnalyticsHandler>.Instance.RecordRewarded(record);
    }

    /// <summary>
    /// Value scales with progress: cash equals GigsWorthOfCash times the best unlocked gig reward.
    /// For example, 3 gigs' worth at a 200 reward gives 600. The analytics label concatenates the
    /// count with the item name.
    /// </summary>
    private void GetCashFromGems(StoreItemGemsToCashScriptableObject item)
    {
        var cash = item.GigsWorthOfCash * GetHighestUnlockedGigReward();
        AcquireCash(cash);
        Singleton<AnalyticsHandler>.Instance.GemsToCashBought(cash, item.GigsWorthOfCash + item.ItemName);
    }

    /// <summary>
    /// Grants the contents of completed IAP items. Gem packs add gems. Bundles add gems plus each
    /// listed record with its copy count. Record, cash and freebie items have nothing to grant
    /// here.
    /// </summary>
    public void IapPurchasedSuccessfully(StoreItemScriptableObject storeItem)
    {
        switch (storeItem.StoreItemType)
        {
            case Constants.StoreItemTypes.GemsFromIAP:
                AcquireGems(((StoreItemIAPScriptableObject)storeItem).AmountOfGems);
                break;
            case Constants.StoreItemTypes.BundleIAP:
                var bundle = (StoreItemBundleScriptableObject)storeItem;
                AcquireGems(bundle.AmountOfGems);
                if (bundle != null)
                {
                    foreach (var recordAndAmount in bundle.RecordsAndAmounts)
                    {
                        RecordsBought(recordAndAmount.Record, recordAndAmount.Amount);
                    }
                }

                break;
            case Constants.StoreItemTypes.Record:
            case Constants.StoreItemTypes.CashFromGems:
            case Constants.StoreItemTypes.Freebie:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    #endregion

    /// <summary>
    /// Finds the club from fame, then the last gig in that club whose star requirement is met, and
    /// returns that gig's last CashFromStars entry.
    /// </summary>
    public int GetHighestUnlockedGigReward()
    {
        var currentGigSetup = ScriptableObject.CreateInstance<GigSetupSciptableObject>();
        var allGigSetups = Singleton<GigSetupHandler>.Instance.Gigs;

        var currentClubId = 0;
        // Thresholds are read in order, and the club ID becomes index plus one for each met
        // threshold until the first unmet one. For example, thresholds 0, 100, 300 with 150 fame
        // give club 2. If the first threshold is unmet, the club is 0.
        for (int index = 0, n = Singleton<GigSetupHandler>.Instance.FameToUnlockClubs.Count; index < n; ++index)
        {
            var fameReq = Singleton<GigSetupHandler>.Instance.FameToUnlockClubs[index];
            if (fameReq <= _playerData.Fame)
            {
                currentClubId = index + 1;
            }
            else
            {
                break;
            }
        }

        var ownedStars = GetOwnedStarsForClubId(currentClubId);

        // Stops at the first gig in the club whose StarsToUnlock exceeds the stars owned, so the
        // result depends on Gigs listing each club's gigs by rising requirement.
        foreach (var gigSetupSciptableObject in allGigSetups)
        {
            if (gigSetupSciptableObject.ClubId != currentClubId)
                continue;
            if (gigSetupSciptableObject.StarsToUnlock <= ownedStars)
            {
                currentGigSetup = gigSetupSciptableObject;
            }
            else
            {
                break;
            }
        }

        return currentGigSetup.CashFromStars[Mathf.Clamp(currentGigSetup.CashFromStars.Length - 1, 0, currentGigSetup.CashFromStars.Length)];
    }

    /// <summary>
    /// Deals are redrawn only on a new calendar day or when restock is set, and SavedDate is
    /// stamped with the current time. Deals and freebies are drawn independently and with
    /// replacement from the same pool, so duplicates and overlaps can occur.
    /// </summary>
    public DailyRecordDealsData GetDailyRecordDeals(int amountOfRecordsToDraw, List<RecordScriptableObject> recordToDrawFrom, int amountOfFreebiesToDraw, bool restock = false)
    {
        //Draw new records
        if (_dailyRecordDeals.SavedDate.Date != DateTime.Today || restock)
        {
            _dailyRecordDeals.SavedDate = DateTime.Now;
            _dailyRecordDeals.DailyRecordDeals = new List<int>();
            for (var i = 0; i < amountOfRecordsToDraw; i++)
            {
                _dailyRecordDeals.DailyRecordDeals.Add(recordToDrawFrom[Random.Range(0, recordToDrawFrom.Count)].RecordID);
            }
            _dailyRecordDeals.FreebieRecords = new List<int>();
            for (var i = 0; i < amountOfFreebiesToDraw; i++)
            {
                _dailyRecordDeals.FreebieRecords.Add(recordToDrawFrom[Random.Range(0, recordToDrawFrom.Count)].RecordID);
            }

            SaveData();
        }

        return _dailyRecordDeals;
    }

    /// <summary>
    /// Only charges for a restock and saves. IAP and video-ad currencies return false. Drawing the
    /// new deals is done by GetDailyRecordDeals with restock set.
    /// </summary>
    public bool BuyRestock(Constants.CurrencyTypes currencyType, int cost)
    {
        var itemBought = false;
        switch (currencyType)
        {
            case Constants.CurrencyTypes.Cash:
                if (_playerData.Cash >= cost)
                {
                    itemBought = true;
                    _playerData.Cash -= cost;
                }
                break;
            case Constants.CurrencyTypes.Gems:
                if (_playerData.Gems >= cost)
                {
                    itemBought = true;
                    _playerData.Gems -= cost;
                }
                break;
            case Constants.CurrencyTypes.IAP:
                break;
            case Constants.CurrencyTypes.VideoAd:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(currencyType), currencyType, null);
        }

        if (itemBought)
        {
            SaveData();
            Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        }

        return itemBought;
    }

    public List<int> GetFreebieIDs()
    {
        return _dailyRecordDeals.FreebieRecords;
    }

    /// <summary>
    /// Looks up by LevelId, while SaveGig matches by ClubId and GigId.
    /// </summary>
    public GigData GetSavedGigData(GigSetupSciptableObject gigSetup)
    {
        return _gigDatas.Find(x => x.LevelId == gigSetup.LevelId);
    }

    /// <summary>
    /// Only adds records and copy counts that are missing, so running it on every start never
    /// duplicates entries. It does not save itself, so the additions are written by the next
    /// SaveData.
    /// </summary>
    private void CheckStartingItemsSaved()
    {
        var startingRecords = Singleton<StartingItems>.Instance.StartingRecords;
        foreach(var item in startingRecords)
        {
            if (!_playerData.RecordIDs.Contains(item.RecordID))
            {
                _playerData.RecordIDs.Add(item.RecordID);
            }
            if (!_upgradeDatas.Exists(x => x.RecordID == item.RecordID))
            {
                var upgradeData = new UpgradeData
                {
                    RecordID = item.RecordID,
                    OwnedCopies = 1
                };
                _upgradeDatas.Add(upgradeData);
            }
        }
    }

    /// <summary>
    /// Zero or negative amounts are ignored. Spending goes through BuyItem and BuyRestock instead.
    /// </summary>
    public void AcquireCash(int amount)
    {
        if (amount <= 0)
            return;
        _playerData.Cash += amount;
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        SaveData();
    }

    public void AcquireGems(int amount)
    {
        if (amount <= 0)
            return;
        _playerData.Gems += amount;
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        SaveData();
    }

    /// <summary>
    /// Stores each bag as an array of record IDs, with -1 for an empty slot. When the bag count
    /// changes, all saved bags are replaced with fresh BagData. Each BagData's Records array must
    /// be at least as long as the matching bag.
    /// </summary>
    public void SaveRecordBags(List<RecordScriptableObject[]> originalBags)
    {
        if(originalBags.Count != _recordBags.Count)
        {
            _recordBags.Clear();
            foreach(var bag in originalBags)
            {
                _recordBags.Add(new BagData());
            }
        }

        for(var i=0; i< originalBags.Count; i++)
        {
            for(var j=0; j< originalBags[i].Length; j++)
            {
                if (originalBags[i][j] == null)
                {
                    _recordBags[i].Records[j] = -1;
                }
                else
                {
                    _recordBags[i].Records[j] = originalBags[i][j].RecordID;
                }
            }
        }

        SaveData();
    }

    /// <summary>
    /// With nothing saved, returns the starting records as the first bag and an empty four-slot bag
    /// as the second. Otherwise each saved bag becomes a four-slot array, so saved bags longer than
    /// four do not fit.
    /// </summary>
    public List<RecordScriptableObject[]> LoadRecordBags()
    {
        var loadedBags = new List<RecordScriptableObject[]>();

        // New scenario, start with the starting records
        if(_recordBags.Count < 1)
        {
            var returnBags = new List<RecordScriptableObject[]>();
            returnBags.Add(Singleton<StartingItems>.Instance.StartingRecords.ToArray());
            returnBags.Add(new RecordScriptableObject[4]);
            return returnBags;
        }

        var records = Singleton<RecordBank>.Instance.GetRecords();

        for(var i=0; i<_recordBags.Count; i++)
        {
            loadedBags.Add(new RecordScriptableObject[4]);
            for(var j= 0; j< _recordBags[i].Records.Length; j++)
            {
                var savedRecordId = _recordBags[i].Records[j];
                if(savedRecordId < 0)
                {
                    loadedBags[i][j] = null;
                    continue;
                }
                // Saved IDs with no matching bank record leave the slot null, the same as an empty
                // slot.
                foreach(var record in records)
                {
                    if (record.RecordID != _recordBags[i].Records[j])
                        continue;
                    loadedBags[i][j] = record;
                }
            }
        }

        return loadedBags;
    }

    /// <summary>
    /// Replacing an entry removes the old one and appends the new one, so the updated record moves
    /// to the end of the list.
    /// </summary>
    public void SaveUpgrade(UpgradeData upgradeData)
    {
        var matchingRecord = _upgradeDatas.Find(x => x.RecordID == upgradeData.RecordID);
        if (matchingRecord == null)
        {
            _upgradeDatas.Add(upgradeData);
        }
        else
        {
            _upgradeDatas.Remove(matchingRecord);
            _upgradeDatas.Add(upgradeData);
        }

        SaveData();
    }

    /// <summary>
    /// Without a timer, a gig counts as unlocked only if it needs no hours. With a timer, it is
    /// unlocked once enough real time has passed. For example, a timer started 5 hours ago on a
    /// 6-hour gig is still locked.
    /// </summary>
    public bool QueryUnlocked(GigSetupSciptableObject gigSetupData)
    {
        var timerData = _unlockTimerDatas.Find(x => x.LevelId == gigSetupData.LevelId);
        if (timerData == null) //No timer
        {
            return gigSetupData.HoursToUnlock <= 0;
        }
        else
        {
            var timeSinceStarted = DateTime.Now - timerData.UnlockStarted;
            return timeSinceStarted.TotalHours >= gigSetupData.HoursToUnlock;
        }
    }

    public bool QueryTimerStarted(GigSetupSciptableObject gigSetupData)
    {
        var timerStarted = _unlockTimerDatas.Exists(x => x.LevelId == gigSetupData.LevelId);
        if (timerStarted) //Timer is Started
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the time elapsed since the timer started, or a zero span when no timer exists.
    /// </summary>
    public TimeSpan GetTimerTimeSpan(GigSetupSciptableObject gigSetupData)
    {
        var timerData = _unlockTimerDatas.Find(x => x.LevelId == gigSetupData.LevelId);
        if (timerData == null) //timer is not started
        {
            return DateTime.Now - (DateTime.Now);
        }
        else
        {
            return DateTime.Now - timerData.UnlockStarted;
        }
    }

    /// <summary>
    /// Repeat calls keep the first start time, so restarting never resets a running timer.
    /// </summary>
    public void StartUnlockTimer(GigSetupSciptableObject gigSetupData)
    {
        if (_unlockTimerDatas.Exists(x => x.LevelId == gigSetupData.LevelId))
        {
            return;
        }

        _unlockTimerDatas.Add(new UnlockTimerData
        {
            LevelId = gigSetupData.LevelId,
            UnlockStarted = DateTime.Now
        });
        SaveData();
    }

    /// <summary>
    /// Not saved here, so the stage is written by the next SaveData from any other change, a pause
    /// or destroy.
    /// </summary>
    public void SetTutorialStageCompleted(Constants.TutorialStages stageCompleted)
    {
        if(!_tutorialStagesDone.Contains((int)stageCompleted))
        {
            _tutorialStagesDone.Add((int)stageCompleted);
        }
    }

    public bool IsTutorialStageCompleted(Constants.TutorialStages stage)
    {
        return _tutorialStagesDone.Contains((int)stage);
    }

    public int GetAllOwnedStars()
    {
        return _gigDatas.Sum(gigData => gigData.Stars);
    }

    /// <summary>
    /// Sums stars over all saved gigs in the club. GetHighestUnlockedGigReward uses this to pick
    /// the highest gig unlocked by stars.
    /// </summary>
    public int GetOwnedStarsForClubId(int clubId)
    {
        var returnValue = 0;
        foreach (var gigData in _gigDatas)
        {
            if (gigData.ClubId == clubId)
            {
                returnValue += gigData.Stars;
            }
        }
        return returnValue;
    }

    public DateTime GetPromoPackageOpened()
    {
        return _promoPackageOpened;
    }

    public void SetPromoPackageOpened()
    {
        // Records the current time and saves right away, so the new time survives a restart.
        _promoPackageOpened = DateTime.Now;
        SaveData();
    }
}
