/*
 * Flags whether an indexing page shows badges.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IBadgeConfiguration
    {
        bool Enabled { get; }
    }
}
