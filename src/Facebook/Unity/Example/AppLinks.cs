/*
 * Offers a button that gets the current app link and, only on mobile, a second button that fetches
 * deferred app link data. Both pass their results to HandleResult.
 */
namespace Facebook.Unity.Example
{
    /// <summary>
	/// Example script showing app link (deep linking) navigation.
	/// </summary>
    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Get App Link"))
            {
                FB.GetAppLink(HandleResult);
            }

            if (Constants.IsMobile && Button("Fetch Deferred App Link"))
            {
                FB.Mobile.FetchDeferredAppLinkData(HandleResult);
            }
        }
    }
}
