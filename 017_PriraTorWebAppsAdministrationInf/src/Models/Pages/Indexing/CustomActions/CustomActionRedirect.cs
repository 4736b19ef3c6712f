namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

/// <summary>
/// PageDefault is member zero, so an unset redirect falls back to the app's default page.
/// </summary>
public enum CustomActionRedirect
{
    /// <summary>
    /// Redirect to the app setting's default page. In most instance's this is back to queue
    /// but for custom implementations this can be modified to anything else they want
    /// </summary>
    PageDefault,

    /// <summary>
    /// Stay on current page, but reload it
    /// </summary>
    ReloadPage,

    /// <summary>
    /// Go back to queue
    /// </summary>
    BackToQueue
}
