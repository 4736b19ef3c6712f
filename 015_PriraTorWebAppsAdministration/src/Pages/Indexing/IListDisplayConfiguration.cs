/*
 * Configures an indexing page's list: its default view and item count, export, note display,
 * detail and content views, and auto-refresh.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IListDisplayConfiguration
    {
        string DefaultView { get; }
        int DefaultShowCount { get; }

        bool ShowExport { get; }

        ListNoteDisplay ListNoteDisplay { get; }

        IListDetailConfiguration Detail { get; }
        IListContentConfiguration Content { get; }

        IAutoRefreshConfiguration AutoRefresh { get; }
    }
}
