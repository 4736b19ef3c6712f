/*
 * A page that carries a single quick link, typed as ILink.
 */
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Administration.Pages.QuickLinks
{
    public interface IQuickLinkPage : IPage
    {
        ILink Link { get; }
    }
}
