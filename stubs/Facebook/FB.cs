// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no server. Init reports success at once, app
// events are kept (name, value to sum, parameters) and written to the log, and each request answers its
// callback with a plain result saying what was asked.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
    }

    /// <summary>
    /// In the SDK, IAppLinkResult also offers Url, TargetUrl, Ref and Extras; this stub gives only
    /// RawResult.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
    }

    /// <summary>
    /// The SDK's IAccessTokenRefreshResult also carries the refreshed AccessToken; here only
    /// RawResult exists.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
    }

    internal sealed class Result : IAppLinkResult, IAccessTokenRefreshResult
    {
        public Result(string rawResult)
        {
            RawResult = rawResult;
        }

        public string RawResult { get; }

        public override string ToString() => RawResult;
    }

    public static class AppEventName
    {
        public const string ActivatedApp = "fb_mobile_activate_app";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }

    public static class AppEventParameterName
    {
        public const string Level = "fb_level";
    }

    public static class Constants
    {
        public static bool IsMobile => Application.isMobilePlatform;
    }

    public static class FB
    {
        /// <summary>Every app event logged so far, oldest first.</summary>
        public static readonly List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)>();

        public static bool IsInitialized { get; private set; }

        public static string AppId { get; set; } = "0";

        /// <summary>
        /// onHideUnity is ignored, whereas the SDK calls it when its own views cover or uncover the
        /// game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Debug.Log("Facebook: initialised");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            LogAppEvent(AppEventName.ActivatedApp);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, valueToSum, parameters));
            var text = parameters == null ? "" : string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
            Debug.Log($"Facebook app event: {logEvent}{(valueToSum.HasValue ? " value " + valueToSum : "")} {text}");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback?.Invoke(new Result("GetAppLink: the app was not opened from a link"));
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                callback?.Invoke(new Result("RefreshCurrentAccessToken: no user is logged in"));
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                callback?.Invoke(new Result("FetchDeferredAppLinkData: no deferred app link"));
            }
        }
    }
}
