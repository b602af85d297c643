/*
 * Rolls a one-off promo package when the menu starts, shows its contents and then pays them out.
 * Cash scales with the highest unlocked gig reward, gems are a fixed amount, and records are
 * picked at random from the record bank. A coroutine hands each reward to GameDataHandler a few
 * frames apart, then marks the package opened and reports it to analytics. Back and close do
 * nothing until the linked SimpleBoolScript reports Enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PromoPackageMenu : SimpleMenu<PromoPackageMenu>
{
    [SerializeField]
    private PromoPackageValues _promoPackageValues;

    private int _drawnCash;
    private int _drawnGems;
    
    private List<RecordScriptableObject> _drawnRecords = new List<RecordScriptableObject>();

    [SerializeField]
    private Text _cashAmountText;
    [SerializeField]
    private Text _gemsAmountText;

    [SerializeField]
    private List<Image> _recordImages;

    [SerializeField]
    private SimpleBoolScript _simpleBoolScript;

    private void Start()
    {
        DrawPackageContent();
        SetupRewards();
        GiveRewards();
    }

    private void DrawPackageContent()
    {
        // For example, a highest gig reward of 200 with a multiplier of 5 gives 1000 cash.
        _drawnCash = Singleton<GameDataHandler>.Instance.GetHighestUnlockedGigReward() * _promoPackageValues.CashGigRewardMultiplier;
        _drawnGems = _promoPackageValues.Gems;

        for (int i = 0; i < _promoPackageValues.RecordsToDraw; i++)
        {
            var recordCount = Singleton<RecordBank>.Instance.GetRecordsCount();
            // Integer Random.Range excludes its upper bound, so IDs run from 1 to count − 1, which
            // is 1..9 for 10 records. Each draw is independent, so the same record can appear
            // twice.
            var recordID = Random.Range(1, recordCount);
            _drawnRecords.Add(Singleton<RecordBank>.Instance.GetRecordByID(recordID));
        }
    }

    private void SetupRewards()
    {
        _cashAmountText.text = _drawnCash.ToString();
        _gemsAmountText.text = _drawnGems.ToString();

        for (int i = 0; i < _recordImages.Count; i++)
        {
            // Slots beyond the number of drawn records are hidden. If more records are drawn than
            // there are slots, the extra ones are still granted but not shown.
            if (_drawnRecords.Count <= i)
            {
                _recordImages[i].gameObject.SetActive(false);
            }
            else
            {
                _recordImages[i].sprite = _drawnRecords[i].RecordSprite;
            }
        }
    }

    private void GiveRewards()
    {
        StartCoroutine(CoroutineGiveRewards());
    }

    private IEnumerator CoroutineGiveRewards()
    {
        // Each grant waits three end-of-frame yields after the previous one, which spreads the
        // GameDataHandler calls over several frames.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Singleton<GameDataHandler>.Instance.AcquireCash(_drawnCash);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Singleton<GameDataHandler>.Instance.AcquireGems(_drawnGems);
        
        foreach (RecordScriptableObject drawnRecord in _drawnRecords)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            Singleton<GameDataHandler>.Instance.RewardRecord(drawnRecord);
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // This flag is set only after every reward call. If the object is disabled or destroyed
        // while the coroutine runs, the remaining rewards and this flag are skipped.
        Singleton<GameDataHandler>.Instance.SetPromoPackageOpened();

        Singleton<AnalyticsHandler>.Instance.PromoPackageOpened();
    }

    public void OnClickCloseButton()
    {
        OnBackPressed();
    }

    public override void OnBackPressed()
    {
        if (_simpleBoolScript.Enabled)
        {
            base.OnBackPressed();
        }
    }

    /// <summary>
    /// Inspector-tuned package settings, read once in DrawPackageContent.
    /// </summary>
    [System.Serializable]
    public class PromoPackageValues
    {
        public int CashGigRewardMultiplier;
        public int Gems;
        public int RecordsToDraw;
    }
}
