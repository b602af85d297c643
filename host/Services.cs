// The city scene's persistent services, as the scene file would hold them: one root object per game
// Singleton kept across scenes (IsPersistant), with its inspector values. Built again with each city
// load; the duplicates destroy themselves in Singleton.Awake, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Services
    {
        /// <summary>Builds the services in wake order: data holders first, then what reads them.</summary>
        public static void Build(Content content)
        {
            Service<RecordBank>().Set("_records", content.Records.ToArray());
            Service<StartingItems>().Set("_startingRecords", content.StartingRecords);
            Service<RecordValues>().Set("_recordStatValues", RecordValueTable(content));
            Service<UpgradeHandler>()
                .Set("_upgradeSetups", content.UpgradeSetups)
                .Set("_requiredCopiesToUp", content.RequiredCopiesToUp);
            Service<GigSetupHandler>()
                .Set("_gigs", content.Gigs.ToArray())
                .Set("_tutorialGigSetup", content.TutorialGig)
                .Set("_fameToUnlockClubs", new List<int>(content.FameToUnlockClubs));
            Service<TextDataUpdater>();
            Service<GameDataHandler>();
            Service<RecordBagSetup>();
            Service<TutorialChecker>();
            Service<AnalyticsHandler>();
            Service<AdsManager>()
                .Set("_placementId", AdsManager.AdPlacements.rewardedVideo)
                .Set("_carAdCashAmountMultiplier", content.CarAdCashPerStar)
                .Set("_gemsFromAD", content.GemsFromAd);
            Service<AdDroneHandler>()
                .Set("_waitSecondsMin", content.DroneWaitSecondsMin)
                .Set("_waitSecondsMax", content.DroneWaitSecondsMax)
                .Set("_flightSeconds", content.DroneFlightSeconds);
            Service<IAPHandler>()
                .Set("_iapProducts", new List<StoreItemIAPScriptableObject>(content.IapProducts))
                .Set("_iapBundles", new List<StoreItemIAPScriptableObject>(content.IapBundles));
            Service<EventManager>();
            Service<SceneLoader>();
            LoadingScreen();
        }

        static T Service<T>() where T : Singleton<T>
        {
            var service = new GameObject(typeof(T).Name).AddComponent<T>();
            service.IsPersistant = true;
            return service;
        }

        /// <summary>RecordValues' private table (rarity -> stats per record type) from the content's.</summary>
        static IList RecordValueTable(Content content)
        {
            var setupType = typeof(RecordValues).GetNestedType("RecordSetups", System.Reflection.BindingFlags.NonPublic);
            var table = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(setupType));
            foreach (var (rarity, stats) in content.RecordStats)
            {
                var setup = Activator.CreateInstance(setupType);
                setup.Set("RecordRarity", rarity).Set("RecordStatses", new List<RecordValues.RecordStats>(stats));
                table.Add(setup);
            }
            return table;
        }

        /// <summary>The loading screen: a full-screen black fader (shown at start) with its text.</summary>
        static void LoadingScreen()
        {
            var loading = Service<LoadingUiHandler>();
            var fader = loading.gameObject.Child("LoadingFader", typeof(Canvas), typeof(CanvasGroup), typeof(Image));
            fader.GetComponent<Canvas>().sortingOrder = 100;
            fader.GetComponent<Image>().color = Color.black;
            fader.Child<Text>("LoadingText").text = "Loading...";
            loading.Set("_faderCanvasGroup", fader.GetComponent<CanvasGroup>());
        }
    }
}
