/*
 * An empty marker interface for quick links; IUrlLink adds a target string.
 */
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Administration.Pages.QuickLinks
{
    public interface ILink
    {
    }

    public interface IUrlLink : ILink
    {
        string Target { get; }
    }
}
