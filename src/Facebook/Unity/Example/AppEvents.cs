/*
 * Shows a button that logs a standard achievement app event with a description parameter, then
 * adds a log line that includes the app ID.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;

    /// <summary>
	/// Example script showing app event logging.
	/// </summary>
    internal class AppEvents : MenuBase
    {
		protected override void GetGui()
        {
            if (Button("Log FB App Event"))
            {
                // The status is set before the call, so it reports the attempt rather than a
                // confirmed result.
                this.Status = "Logged FB.AppEvent";
                FB.LogAppEvent(
                    "fb_mobile_achievement_unlocked",
                    parameters: new Dictionary<string, object>()
                    {
                        { "fb_description", "Clicked 'Log AppEvent' button"}
                    });

                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
