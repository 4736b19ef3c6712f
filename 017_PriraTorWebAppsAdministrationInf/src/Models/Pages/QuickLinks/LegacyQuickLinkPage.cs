/*
 * Wraps a stored QLAPage as an IQuickLinkPage. The stored link is translated once, in the
 * constructor, into an IUrlLink adapter whose Target reads through to the wrapped UrlQuickLink.
 */
using PriraTor.WebApps.Administration.Pages.QuickLinks;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;

public class LegacyQuickLinkPage : Infrastructure.Pages.LegacyPage<QLAPage>, IQuickLinkPage
{
    public LegacyQuickLinkPage(QLAPage page) : base(page)
    {
        Link = getLink(page);
    }

    private ILink getLink(QLAPage page)
    {
        if (page.Link is UrlQuickLink ql)
        {
            return new LegacyUrlQuickLink(ql);
        }

        // Any link that is not a UrlQuickLink, including a null one, gives a null Link.
        return null;
    }

    public ILink Link { get; }
}

internal class LegacyUrlQuickLink : IUrlLink
{
    private readonly UrlQuickLink _link;

    public LegacyUrlQuickLink(UrlQuickLink link)
    {
        _link = link;
    }

    /// <summary>
    /// Reads the wrapped link on every access, so a later change to its Target shows here.
    /// </summary>
    public string Target => _link.Target;
}
