/*
 * Finds a forms page by id. It first looks for a page whose Id equals the string. Failing that, it
 * looks for a link by Guid id or else by alias, and returns a proxy over the page that owns the
 * link. It returns null when neither search matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Administration.Pages.Forms;
public class FormsPageLocator : IPageLocator<IFormsPage>
{
    private readonly IPageManagementService _pageManagement;

    public FormsPageLocator(IPageManagementService pageManagement)
    {
        _pageManagement = pageManagement;
    }

    public IFormsPage GetPage(string id)
    {
        // The OfType query is lazy, so each matcher enumerates the page list again.
        var pages = _pageManagement.GetPages().OfType<IFormsPage>();
        if (matchedById(id, pages, out var page)) return page;
        if (matchedByLink(id, pages, out var linkedPage)) return linkedPage;
        return null;
    }

    private bool matchedByLink(string id, IEnumerable<IFormsPage> pages, out IFormsPage page)
    {
        page = null;
        var links = pages.SelectMany(formsPage => formsPage.Links)
            .ToList();
        // An id that is not a Guid skips the id search. An id that parses but matches no link
        // still falls through to the alias search.
        var link = System.Guid.TryParse(id, out var guid)
            ? links.FirstOrDefault(formLink => formLink.Id == guid)
            : null;
        link ??= links.FirstOrDefault(formLink => formLink.Alias == id);
        if (link == null) return false;
        // The owning page is found again by link id because the flattened list does not record
        // which page each link came from.
        var basePage = pages.FirstOrDefault(p => p.Links.Any(l => l.Id == link.Id));
        page = basePage == null
            ? null
            : new LinkFormPageProxy(link.Id, basePage);
        return page != null;
    }

    private bool matchedById(string id, IEnumerable<IFormsPage> pages,
        out IFormsPage page)
    {
        page = pages.FirstOrDefault(formsPage => formsPage.Id == id);
        return page != null;
    }

    IPage IPageLocator.GetPage(string id)
    {
        return GetPage(id);
    }
}
