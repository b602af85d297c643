// Stand-in for Unity Analytics' standard events (UnityEngine.Analytics.AnalyticsEvent): no server; every event
// is kept under its standard name with its parameters and written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Only Ok is defined here, while Unity's result enum also has values such as NotInitialized
    /// and AnalyticsDisabled.
    /// </summary>
    public enum AnalyticsResult
    {
        Ok
    }

    public enum AdvertisingNetwork
    {
        Other
    }

    public enum AcquisitionType
    {
        Soft
    }

    public static class AnalyticsEvent
    {
        /// <summary>Every event sent so far, oldest first.</summary>
        public static readonly List<(string Name, Dictionary<string, object> Parameters)> SentEvents =
            new List<(string Name, Dictionary<string, object> Parameters)>();

        public static AnalyticsResult LevelStart(int levelIndex, IDictionary<string, object> eventData = null) =>
            Send("level_start", eventData, ("level_index", levelIndex));

        public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null) =>
            Send("level_complete", eventData, ("level_index", levelIndex));

        public static AnalyticsResult LevelQuit(int levelIndex, IDictionary<string, object> eventData = null) =>
            Send("level_quit", eventData, ("level_index", levelIndex));

        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null) =>
            Send("tutorial_step", eventData, ("step_index", stepIndex), ("tutorial_id", tutorialId));

        public static AnalyticsResult AdComplete(bool rewarded, AdvertisingNetwork network, string placementId = null,
            IDictionary<string, object> eventData = null) =>
            Send("ad_complete", eventData, ("rewarded", rewarded), ("network", network.ToString()), ("placement_id", placementId));

        public static AnalyticsResult AdOffer(bool rewarded, AdvertisingNetwork network, string placementId = null,
            IDictionary<string, object> eventData = null) =>
            Send("ad_offer", eventData, ("rewarded", rewarded), ("network", network.ToString()), ("placement_id", placementId));

        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount,
            string itemId, float balance, string itemType = null, IDictionary<string, object> eventData = null) =>
            Send("item_acquired", eventData, ("currency_type", currencyType.ToString()), ("transaction_context", transactionContext),
                ("amount", amount), ("item_id", itemId), ("balance", balance), ("item_type", itemType));

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) =>
            Send(eventName, eventData);

        private static AnalyticsResult Send(string name, IDictionary<string, object> eventData, params (string Key, object Value)[] standard)
        {
            var parameters = standard.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
            if (eventData != null)
            {
                foreach (var pair in eventData)
                {
                    parameters[pair.Key] = pair.Value;
                }
            }
            SentEvents.Add((name, parameters));
            Debug.Log($"Unity Analytics: {name} {string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"))}");
            // Every call returns Ok here, even with analytics turned off, whereas Unity's service
            // can refuse an event and report why.
            return AnalyticsResult.Ok;
        }
    }
}
