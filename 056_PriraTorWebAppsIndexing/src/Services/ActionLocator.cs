/*
 * Finds an action configuration by its id across every indexing page that page management returns.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Services;

public class ActionLocator : IActionLocator
{
    private readonly IPageManagementService _pageManagement;

    public ActionLocator(IPageManagementService pageManagement)
    {
        _pageManagement = pageManagement;
    }

    /// <summary>
    /// Returns null for a null id or when nothing matches. Pages that are not indexing pages are
    /// skipped, and when ids repeat the first match in page order wins.
    /// </summary>
    public IActionConfiguration? For(Guid? actionId)
    {
        if (actionId is null)
        {
            return null;
        }

        var configurations = _pageManagement
            .GetPages()
            .OfType<IIndexingPage>()
            .SelectMany(page => page.Actions)
            .FirstOrDefault(configuration => configuration.Id == actionId);
        return configurations;
    }
}
