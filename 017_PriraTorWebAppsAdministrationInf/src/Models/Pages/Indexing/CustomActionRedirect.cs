namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

/// <summary>
/// Defines redirect behaviour after a custom action has completed
/// </summary>
public enum CustomActionRedirect
{
    /// <summary>
    /// Return to the page the custom action has loaded against
    /// </summary>
    PageDefault,
    /// <summary>
    /// Refreshes the page the custom action is loaded against
    /// </summary>
    ReloadPage,
    /// <summary>
    /// User is returned to the Indexing Queue
    /// </summary>
    BackToQueue
}
