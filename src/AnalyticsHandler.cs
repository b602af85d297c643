/*
 * Sends the game's gameplay, tutorial, ad and purchase events to Unity Analytics, Firebase
 * Analytics and Facebook App Events, with each public method logging one event to all three
 * services in turn. Each service takes parameters in its own form, so the same values are packed
 * into a dictionary for Unity and Facebook and a Parameter array for Firebase, and key names
 * sometimes differ between services. GigEnd and GemsToCashBought also call CashGained, and GigEnd
 * calls FameGained, so one call can produce several events per service. Awake starts the Facebook
 * SDK, whose callbacks pause and resume game time.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;
using AnalyticsEvent = UnityEngine.Analytics.AnalyticsEvent;
using AnalyticsResult = UnityEngine.Analytics.AnalyticsResult;

/// <inheritdoc />
/// <summary>
/// This class handles all the external flags through Facebook, Unity, Firebase, etc. This is so
/// they can track player behaviour and help us make better informed game decisions. 
/// </summary>
public class AnalyticsHandler : Singleton<AnalyticsHandler>
{
	#region Parameter Key Containers

	/// <summary>
	/// Parameter names shared by the services; changing one renames that field in every report that
	/// uses it.
	/// </summary>
	private const string TimesKey = "times";
	private const string AmountKey = "amount";
	private const string StarsKey = "stars";
	private const string CashKey = "cash";
	private const string FameKey = "fame";
	private const string ScoreKey = "score";
	private const string FromKey = "from";
	private const string TutorialSegmentKey = "segment";
	private const string TutorialStepKey = "step";
	private const string ResultKey = "result";
	private const string RewardedKey = "rewarded";
	private const string AdNetworkKey = "ad_network";
	private const string PlacementIdKey = "placement_id";
	private const string ItemIdKey = "item_id";
	private const string BalanceKey = "balance";
	private const string ItemTypeKey = "item_type";
	private const string AdSourceKey = "ad_source";
	private const string RecordKey = "record";

	/// <summary>
	/// Source of a cash gain; CashGained logs its ToString name as a key or value, so renaming a
	/// member renames the logged data.
	/// </summary>
	public enum CashFrom { GigComplete, Purchase }

	/// <summary>
	/// Where an ad was shown; it is logged as text by member name, so renaming a member changes the
	/// reports.
	/// </summary>
	public enum AdSource { Car, Drone, Freebie }
	#endregion

	#region Event Keys

	/// <summary>
	/// Custom event names; where a service has a built-in event, such as level start or tutorial
	/// step, that one is used for that service and these names serve the others.
	/// </summary>
	private const string GigStartString = "gig_start";
	private const string GigEndString = "gig_complete";
	private const string CashGainedString = "cash_gained";
	private const string FameGainedString = "fame_gained";
	private const string LevelEndPremature = "level_ended_premature";
	private const string RecordBagOpenString = "recordbag_open";
	private const string RecordDragStartString = "recordbag_drag_start";
	private const string RecordLoadedToPlayerString = "record_loaded_to_player";
	private const string TapToTempoSuccessString = "taptotempo_success";
	private const string TapToTempoFailedString = "taptotempo_failed";
	private const string HandOfGodTriggeredString = "handofgod_triggered";
	private const string CrossFaderTappedString = "crossfader_tapped";
	private const string OutroLoopedString = "outro_looped";
	private const string IntroLoopedString = "intro_looped";
	private const string RecordBoughtString = "record_bought";
	private const string RecordRewardedString = "record_rewarded";
	private const string MainMenuItemTappedString = "mainmenu_item_tapped";
	private const string TutorialEventString = "tutorial_segment_step";
	private const string AdWatchedString = "ad_watched";
	private const string AdOfferedString = "ad_offered";
	private const string GemsToCashContextString = "gems_to_cash_store";
	private const string GemsToCashBoughtString = "gems_to_cash_purchased";
	private const string PromoPackageOpenedString = "promo_package_opened";
	#endregion

	/// <summary>
	/// Runs when FB.Init finishes; the app activation is signalled only once the SDK reports itself
	/// initialized, otherwise only a log line is written.
	/// </summary>
	private void InitCallback ()
	{
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp();
		} else {
               Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// Facebook calls this when its own UI hides or shows the game; a Time.timeScale of 0 halts
	/// everything driven by scaled time until it is set back to 1.
	/// </summary>
	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// base.Awake runs first, before any SDK call. FB.Init works asynchronously and reports through
	/// InitCallback, so activation waits for it; when the SDK is already initialized, activation is
	/// signalled at once instead.
	/// </summary>
	public override void Awake ()
	{
		base.Awake();

		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(InitCallback, OnHideUnity);
		} 
		else 
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}
	/// <summary>
	/// Logs a gig start under the level-start event of Unity and Firebase, keyed by the level id
	/// from the gig setup; Facebook gets a custom event name with its standard level parameter.
	/// </summary>
	public void GigStart (GigSetupSciptableObject gigSetup)
	{
		AnalyticsEvent.LevelStart(gigSetup.LevelId);
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, FirebaseAnalytics.ParameterLevel, gigSetup.LevelId);

		Dictionary<string, object> parameters = new Dictionary<string, object> 
		{
			{ AppEventParameterName.Level, gigSetup.LevelId }
		};
		FB.LogAppEvent(GigStartString, null, parameters);
	}

	/// <summary>
	/// Logs a completed gig with stars, score, cash and fame to all three services, then logs the
	/// cash and fame as separate gain events, so one finished gig yields three events per service.
	/// Firebase uses its standard level and score parameter names, Unity uses "score", and Facebook
	/// gets the level under "fb_level".
	/// </summary>
	public void GigEnd(GigData gigData, int cash, int fame)
	{
		int levelId = gigData.LevelId;
		Dictionary<string, object> additionalParams = new Dictionary<string, object>()
		{
			{StarsKey, gigData.Stars},
			{ScoreKey, gigData.Score },
			{CashKey, cash},
			{FameKey, fame}
			
		};
		AnalyticsEvent.LevelComplete(levelId, additionalParams);

		Parameter[] analyticsParams = {
			new Parameter(FirebaseAnalytics.ParameterLevel, gigData.LevelId),
			new Parameter(StarsKey, gigData.Stars),
			new Parameter(FirebaseAnalytics.ParameterScore, gigData.Score), 
			new Parameter(CashKey, cash),
			new Parameter(FameKey, fame),
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, analyticsParams);

		// A new dictionary is built for Facebook instead of reusing the Unity one because the
		// level must also be included, under "fb_level".
		additionalParams = new Dictionary<string, object> 
		{
			{ "fb_level", gigData.LevelId },
			{ StarsKey, gigData.Stars },
			{ ScoreKey, gigData.Score },
			{ CashKey, cash },
			{ FameKey, fame },
			
		};
		FB.LogAppEvent(GigEndString, null, additionalParams);
		CashGained(CashFrom.GigComplete, cash);
		FameGained(fame);
	}

	/// <summary>
	/// Unity and Facebook receive the source's name as the key and the amount as its value, e.g.
	/// GigComplete with 250 gives {"GigComplete": 250}; Firebase instead logs its
	/// earn-virtual-currency event with the amount under "cash" and the source name under "from".
	/// </summary>
	public void CashGained (CashFrom cashFrom, int amount)
	{
		AnalyticsEvent.Custom(CashGainedString, new Dictionary<string, object>
		{
			{ cashFrom.ToString(), amount }
		});
		Parameter[] analyticsParams = {
			new Parameter(CashKey, amount),
			new Parameter(FromKey, cashFrom.ToString()),
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, analyticsParams);


		Dictionary<string, object> additionalParams = new Dictionary<string, object> {
			{ cashFrom.ToString(), amount },
		};
		FB.LogAppEvent(CashGainedString, null, additionalParams);
	}

	/// <summary>
	/// Fame also goes to Firebase's earn-virtual-currency event, told apart from cash only by its
	/// "fame" parameter name; Unity and Facebook share one dictionary holding the amount under
	/// "amount".
	/// </summary>
	public void FameGained (int amount)
	{
		var parameters = new Dictionary<string, object>() {{AmountKey, amount}};
		AnalyticsEvent.Custom(FameGainedString, parameters);
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FameKey, amount);
		FB.LogAppEvent(FameGainedString, null, parameters);
	}

	/// <summary>
	/// Logs a gig left before its end. Firebase reuses its level-end event with the level id under
	/// a parameter named level_ended_premature, while Unity uses its level-quit event and Facebook
	/// a custom event of that name.
	/// </summary>
	public void PrematureGigExit(GigSetupSciptableObject gigSetup)
	{
		AnalyticsEvent.LevelQuit(gigSetup.LevelId);
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, LevelEndPremature, gigSetup.LevelId);

		Dictionary<string, object> parameters = new Dictionary<string, object> 
		{
			{ "fb_level", gigSetup.LevelId }
		};
		FB.LogAppEvent(LevelEndPremature, null, parameters);
	}

	#region Interaction Events
	/// <summary>
	/// This and the other parameterless interaction methods send the same event name to all three
	/// services with no data attached.
	/// </summary>
	public void RecordBagOpen()
	{
		AnalyticsEvent.Custom(RecordBagOpenString);
		FirebaseAnalytics.LogEvent(RecordBagOpenString);
		FB.LogAppEvent(RecordBagOpenString, null, null);
	}

	public void RecordDragStart()
	{
		AnalyticsEvent.Custom(RecordDragStartString);
		FirebaseAnalytics.LogEvent(RecordDragStartString);
		FB.LogAppEvent(RecordDragStartString, null, null);
	}

	public void RecordLoadedToPlayer()
	{
		AnalyticsEvent.Custom(RecordLoadedToPlayerString);
		FirebaseAnalytics.LogEvent(RecordLoadedToPlayerString);
		FB.LogAppEvent(RecordLoadedToPlayerString, null, null);
	}

	public void TapToTempoSuccess()
	{
		AnalyticsEvent.Custom(TapToTempoSuccessString);
		FirebaseAnalytics.LogEvent(TapToTempoSuccessString);
		FB.LogAppEvent(TapToTempoSuccessString, null, null);
	}

	public void TapToTempoFailed()
	{
		AnalyticsEvent.Custom(TapToTempoFailedString);
		FirebaseAnalytics.LogEvent(TapToTempoFailedString);
		FB.LogAppEvent(TapToTempoFailedString, null, null);
	}

	public void HandOfGodTriggered()
	{
		AnalyticsEvent.Custom(HandOfGodTriggeredString);
		FirebaseAnalytics.LogEvent(HandOfGodTriggeredString);
		FB.LogAppEvent(HandOfGodTriggeredString, null, null);
	}

	public void CrossfaderTapped()
	{
		AnalyticsEvent.Custom(CrossFaderTappedString);
		FirebaseAnalytics.LogEvent(CrossFaderTappedString);
		FB.LogAppEvent(CrossFaderTappedString, null, null);
	}

	/// <summary>
	/// The loop count goes under "times"; one dictionary is shared by Unity and Facebook.
	/// </summary>
	public void OutroLooped(int times)
	{
		var parameters = new Dictionary<string, object> {{TimesKey, times}};
		AnalyticsEvent.Custom(OutroLoopedString, parameters);
		FirebaseAnalytics.LogEvent(OutroLoopedString, TimesKey, times);
		FB.LogAppEvent(OutroLoopedString, null, parameters);
	}

	public void IntroLooped(int times)
	{
		var parameters = new Dictionary<string, object> {{TimesKey, times}};
		AnalyticsEvent.Custom(IntroLoopedString, parameters);
		FirebaseAnalytics.LogEvent(IntroLoopedString, TimesKey, times);
		FB.LogAppEvent(IntroLoopedString, null, parameters);
	}

	/// <summary>
	/// A null record returns before anything is logged. The record is reported as "Artist -
	/// SongName" text under "record".
	/// </summary>
	public void RecordBought(RecordScriptableObject record)
	{
		if(record == null)
			return;

		string recordInfo = $"{record.Artist} - {record.SongName}";
		var parameters = new Dictionary<string, object> { { RecordKey, recordInfo } };
		AnalyticsEvent.Custom(RecordBoughtString, parameters);
		FirebaseAnalytics.LogEvent(RecordBoughtString, RecordKey, recordInfo);
		FB.LogAppEvent(RecordBoughtString, null, parameters);
	}

	public void RecordRewarded(RecordScriptableObject record)
	{
		if (record == null)
			return;

		string recordInfo = $"{record.Artist} - {record.SongName}";
		var parameters = new Dictionary<string, object> { { RecordKey, recordInfo } };
		AnalyticsEvent.Custom(RecordRewardedString, parameters);
		FirebaseAnalytics.LogEvent(RecordRewardedString, RecordKey, recordInfo);
		FB.LogAppEvent(RecordRewardedString, null, parameters);
	}

	public void MainMenuItemTapped()
	{
		AnalyticsEvent.Custom(MainMenuItemTappedString);
		FirebaseAnalytics.LogEvent(MainMenuItemTappedString);
		FB.LogAppEvent(MainMenuItemTappedString, null, null);
	}

	/// <summary>
	/// The step label joins the key, the stage's enum name and the step, e.g. step 2 of a stage
	/// named S gives "stepS_2". Unity's tutorial-step event takes the stage's integer value as its
	/// index, while Firebase and Facebook get the stage name and the label as two separate
	/// parameters.
	/// </summary>
	public void TutorialEvent(Constants.TutorialStages stage, int step)
	{
		var stageStep = $"{TutorialStepKey}{stage}_{step}";
		AnalyticsEvent.TutorialStep((int)stage, stageStep);
		var analyticsParams = new Parameter[2]
		{
			new Parameter(TutorialSegmentKey, stage.ToString()),
			new Parameter(TutorialStepKey, stageStep)
		};
		FirebaseAnalytics.LogEvent(TutorialEventString, analyticsParams);

		var eventParameter = new Dictionary<string, object>
		{
			{TutorialSegmentKey, stage.ToString()},
			{TutorialStepKey, stageStep}
		};
		// The facebook tutorial event is well suited for the final tutorial event, but we have sections instead
		FB.LogAppEvent(AppEventName.CompletedTutorial, null, eventParameter);
	}

	/// <summary>
	/// Reports a finished ad. Unity's ad-complete event takes rewarded, network and placement
	/// directly, with result and source as extras; Firebase gets every field as text, so the bool
	/// and enum go through ToString, while Facebook's dictionary holds the bool and enum values
	/// themselves.
	/// </summary>
	public void AdWatched(string result,
		bool rewarded,
		AdvertisingNetwork network,
		string placementId,
		AdSource adSource)
	{
		AnalyticsEvent.AdComplete(rewarded, network, placementId,
			new Dictionary<string, object>()
			{
				{ ResultKey, result},
				{ AdSourceKey, adSource.ToString()}
			});
		var analyticsParams = new Parameter[5]
		{
			new Parameter(ResultKey, result),
			new Parameter(RewardedKey, rewarded.ToString()),
			new Parameter(AdNetworkKey, network.ToString()),
			new Parameter(PlacementIdKey, placementId),
			new Parameter(AdSourceKey, adSource.ToString())
		};
		FirebaseAnalytics.LogEvent(AdWatchedString, analyticsParams);

		var parameters = new Dictionary<string, object>()
		{
			{ ResultKey, result},
			{ RewardedKey, rewarded },
			{ AdNetworkKey, network},
			{ PlacementIdKey, placementId},
			{ AdSourceKey, adSource.ToString()}
		};
		FB.LogAppEvent(AdWatchedString, null, parameters);
	}

	/// <summary>
	/// Same shape as AdWatched, for an ad being offered, without a result.
	/// </summary>
	public void AdOffered(bool rewarded,
		AdvertisingNetwork network,
		string placementId,
		AdSource adSource)
	{
		AnalyticsEvent.AdOffer(rewarded, network, placementId,
			new Dictionary<string, object>() {{ AdSourceKey, adSource.ToString() }});
		var analyticsParams = new Parameter[4]
		{
			new Parameter(RewardedKey, rewarded.ToString()),
			new Parameter(AdNetworkKey, network.ToString()),
			new Parameter(PlacementIdKey, placementId),
			new Parameter(AdSourceKey, adSource.ToString())
		};
		FirebaseAnalytics.LogEvent(AdOfferedString, analyticsParams);

		var parameters = new Dictionary<string, object>()
		{
			{ RewardedKey, rewarded },
			{ AdNetworkKey, network},
			{ PlacementIdKey, placementId},
			{ AdSourceKey, adSource.ToString()}
		};
		FB.LogAppEvent(AdOfferedString, null, parameters);
	}

	/// <summary>
	/// Logs a gem-to-cash purchase. The balance is read from the player's cash at call time; the
	/// cash amount is Facebook's value-to-sum argument and, as text, Firebase's "amount". It ends
	/// by calling CashGained with Purchase, so every service also counts the purchase as a cash
	/// gain.
	/// </summary>
	public void GemsToCashBought(int amountOfCash, string itemId)
	{
		AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, GemsToCashContextString, amountOfCash, itemId,
			Singleton<GameDataHandler>.Instance.PlayerData.Cash, CashKey);
		var analyticsParams = new Parameter[4]
		{
			new Parameter(AmountKey, amountOfCash.ToString()),
			new Parameter(ItemIdKey, itemId),
			new Parameter(BalanceKey, Singleton<GameDataHandler>.Instance.PlayerData.Cash),
			new Parameter(ItemTypeKey, CashKey),
		};
		FirebaseAnalytics.LogEvent(GemsToCashBoughtString, analyticsParams);
		var customParameter = new Dictionary<string, object>
		{
			{ItemIdKey, itemId},
			{BalanceKey, Singleton<GameDataHandler>.Instance.PlayerData.Cash},
			{ItemTypeKey, CashKey},
		};
		FB.LogAppEvent(GemsToCashBoughtString, amountOfCash, customParameter);
		CashGained(CashFrom.Purchase, amountOfCash);
	}

	public void PromoPackageOpened()
	{
		AnalyticsEvent.Custom(PromoPackageOpenedString);
		FirebaseAnalytics.LogEvent(PromoPackageOpenedString);
		FB.LogAppEvent(PromoPackageOpenedString, null, null);
	}

	#endregion

}
