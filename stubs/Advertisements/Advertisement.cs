// Stand-in for Unity Ads (UnityEngine.Advertisements): supported everywhere; Initialize marks it initialised
// and Show plays the test ad, reporting Finished to the options' result callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log($"Ads: initialised game {gameId}{(testMode ? " in test mode" : "")}");
        }

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            Debug.Log($"Ads: played the test ad of placement {placementId}");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
