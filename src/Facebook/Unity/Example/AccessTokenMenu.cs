/*
 * Draws one button that asks the SDK to refresh the current access token and passes the outcome to
 * the inherited HandleResult.
 */
namespace Facebook.Unity.Example
{
    /// <summary>
	/// Example script showing the FB.Mobile functionality.
	/// </summary>
    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(HandleResult);
            }
        }
    }
}
