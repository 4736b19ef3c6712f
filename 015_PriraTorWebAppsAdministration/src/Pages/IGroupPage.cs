/*
 * Pairs a page with the id it has within a group.
 */
namespace PriraTor.WebApps.Administration.Pages
{
    public interface IGroupPage
    {
        string Id { get; }
        IPage Page { get; }
    }
}
