/*
 * Starts the ad service when the manager wakes and plays rewarded videos on request, giving each
 * video a result handler chosen by reward type. ShowVideoAd stores the freebie ID and picks the
 * handler, and ShowAd plays the video only once the service is initialized, so an earlier call
 * shows nothing and no handler runs. When a video finishes, its handler hides the matching map
 * offer and dialog, then pays cash, gems or the stored freebie. Every result, including skipped
 * and failed, is reported to analytics along with the placement and source. GetCarAdReward
 * computes the cash and gem amounts the handlers pay.
 */
using System;
using static Constants;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.UI.Extensions;


public class AdsManager : Singleton<AdsManager> {


    #region Private Properties

    // UNITY DASHBOARD GAME ID //
    private const string GameId = "YOUR_UNITY_GAME_ID";

    [SerializeField]
    private AdPlacements _placementId = AdPlacements.rewardedVideo;

    /// <summary>
    /// Cash paid per owned star once the player owns at least 10 stars; see GetCarAdReward.
    /// </summary>
    [SerializeField]
    private float _carAdCashAmountMultiplier;

    [SerializeField]
    private int _gemsFromAD = 10;

    private AdvertisingNetwork _currentAdvertisingNetwork = AdvertisingNetwork.Other;

    /// <summary>
    /// Carries the freebie ID from ShowVideoAd to the record result callback; -1 when none was
    /// given. It is not reset after use.
    /// </summary>
    private int _selectedFreebieID = -1;
    #endregion


    #region Public Properties

    public AdPlacements PlacementId
    {
        get { return _placementId; }
    }

    public AdvertisingNetwork CurrentAdvertisingNetwork
    {
        get { return _currentAdvertisingNetwork; }
    }

    #endregion


    #region Public Methods

    public override void Awake()
    {
        base.Awake();

        InitializeAds();
    }

    ///--------------------------------------------------------
    public void ShowVideoAd(AdRewards adReward, int freebieID = -1)
    {
        // save ID
        _selectedFreebieID = freebieID;

        // zavoláme správnú implementáciu
        ShowOptions opt;
        // The ID is saved before this switch, so it is overwritten even when an unknown reward
        // type throws before any ad is requested.
        switch (adReward) {
            case AdRewards.Cash:
                opt = new ShowOptions { resultCallback = HandleResultCashRewardAd };
                break;
            case AdRewards.Gems:
                opt = new ShowOptions { resultCallback = HandleResultGemRewardAd };
                break;
            case AdRewards.Record:
                opt = new ShowOptions { resultCallback = HandleResultRecordRewardAd };
                break;
            default:
                throw new ArgumentOutOfRangeException("adReward", adReward, null);
        }

        // If the service is not initialized, ShowAd returns silently and the chosen callback never
        // fires.
        ShowAd(opt);

    }

    ///--------------------------------------------------------
    public int GetCarAdReward(AdRewards rewardType)
    {
        int retVal = 0;

        switch (rewardType) {
            case AdRewards.Cash:
                int allOwnedStars = Singleton<GameDataHandler>.Instance.GetAllOwnedStars();
                // Fewer than 10 stars pays a flat 200; otherwise the multiplier times stars,
                // rounded. Example: multiplier 25 with 12 stars gives 300, while 9 stars gives 200
                // whatever the multiplier.
                retVal = (allOwnedStars < 10 ) ? 200 : Mathf.RoundToInt(_carAdCashAmountMultiplier * allOwnedStars);
                break;
            case AdRewards.Gems:
                retVal = _gemsFromAD;
                break;
            // Record rewards have no amount and return 0; the freebie is granted by its ID
            // instead.
            case AdRewards.Record:
                break;
            default:
                throw new ArgumentOutOfRangeException("rewardType", rewardType, null);
        }

        return retVal;
    }

    #endregion



    #region Private Methods

    ///--------------------------------------------------------
    private void InitializeAds()
    {
        // Initialize runs only on supported platforms, and the second argument turns on test mode.
        // On other platforms isInitialized stays false, so ShowAd never shows anything.
        if (Advertisement.isSupported) {
            Advertisement.Initialize(GameId, true);
        }
    }

    ///--------------------------------------------------------
    private void ShowAd(ShowOptions options)
    {
        if(!Advertisement.isInitialized)
            return;
        // The placement name is the enum member's name, so enum names must match the placement IDs
        // set up for the service.
        Advertisement.Show(_placementId.ToString(), options);
    }

    ///--------------------------------------------------------
    private void HandleResultCashRewardAd(ShowResult result)
    {
        switch (result) {
            case ShowResult.Finished:
                // animate car
                if (Menu<MapMenu>.Instance != null)
                    Menu<MapMenu>.Instance.HideAdCar();

                // MapMenu may not exist, hence the null check; cash is paid only after the car
                // offer and dialog are hidden.
                AdDialogMenu.Hide();

                // give reward
                Singleton<GameDataHandler>.Instance.AcquireCash(GetCarAdReward(AdRewards.Cash));
                break;
            // Skipped and Failed pay nothing but still reach the analytics report below.
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
            default:
                throw new ArgumentOutOfRangeException("result", result, null);
        }

        // analytics
        Singleton<AnalyticsHandler>.Instance.AdWatched(result.ToString(), IsAdRewarded(),
                                                    _currentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.Car);

    }

    ///--------------------------------------------------------
    private void HandleResultGemRewardAd(ShowResult result)
    {
        // Same flow as the cash handler, but it hides the drone offer and pays the fixed gem
        // amount.
        switch (result) {
            case ShowResult.Finished:
                // animate drone
                if (Menu<MapMenu>.Instance != null)
                    Menu<MapMenu>.Instance.HideAdDrone();

                AdDialogMenu.Hide();

                // give reward
                Singleton<GameDataHandler>.Instance.AcquireGems(GetCarAdReward(AdRewards.Gems));
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
            default:
                throw new ArgumentOutOfRangeException("result", result, null);
        }

        // analytics
        Singleton<AnalyticsHandler>.Instance.AdWatched(result.ToString(), IsAdRewarded(),
                                                    _currentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.Drone);

    }

    ///--------------------------------------------------------
    private void HandleResultRecordRewardAd(ShowResult result)
    {

        switch (result) {
            case ShowResult.Finished:
                // Uses the ID stored by ShowVideoAd, which is -1 if the caller passed none.
                Singleton<GameDataHandler>.Instance.FreebieEarned(_selectedFreebieID);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
            default:
                throw new ArgumentOutOfRangeException("result", result, null);
        }
        
        // analytics
        Singleton<AnalyticsHandler>.Instance.AdWatched(result.ToString(), IsAdRewarded(),
                                                    _currentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.Freebie);
    }

    public bool IsAdRewarded()
    {
        // Judged only by the configured placement, not by the result, so analytics gets the same
        // flag for finished, skipped and failed videos.
        return _placementId == AdPlacements.rewardedVideo;
    }



    #endregion


    #region Enums

    public enum AdPlacements
    {
        /// <summary>
        /// Member names are sent as placement IDs, so renaming one changes which placement is
        /// shown.
        /// </summary>
        rewardedVideo,
        video
    }

    #endregion

}
