/*
 * Flags whether a list refreshes itself automatically, with Timeout setting the interval between
 * refreshes.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IAutoRefreshConfiguration
    {
        bool Enabled { get; }
        int Timeout { get; }
    }
}
