/*
 * Builds the list-detail configuration of an RIAPage by copying its enabled and thumbnail flags
 * and preparing custom columns and bulk actions. Each supported custom column model is mapped to
 * its legacy wrapper. The bulk actions are the page actions that are both enabled and marked as
 * bulk.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Util.Enumerable;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyListDetailConfiguration : IListDetailConfiguration
{
    public LegacyListDetailConfiguration(RIAPage page)
    {
        loadCustomColumns(page);
        loadBulkActions(page);
        Enabled = page.ListDetailEnabled;
        ShowThumbnails = page.ListDetailShowThumbnailsEnabled;
    }

    private void loadCustomColumns(RIAPage page)
    {
        // With custom columns switched off, Columns is empty even if the page stores column
        // definitions.
        if (!page.ListDetailCustomColumnsEnabled)
        {
            Columns = Enumerable.Empty<ICustomColumn>();
            return;
        }

        IEnumerable<Models.Pages.Indexing.CustomColumn>? customColumns = page.ListDetailCustomColumns;

        // A null column list counts as empty. The query is deferred, so the page's columns are
        // read again each time Columns is enumerated.
        Columns = (customColumns ?? Enumerable.Empty<Models.Pages.Indexing.CustomColumn>())
            .Select(projectColumn) // IEnumerable<ICustomColumn?>
            .NonNull();
    }

    private static ICustomColumn? projectColumn(Models.Pages.Indexing.CustomColumn c)
    {
        // Column models of any other type map to null ahead of the NonNull step.
        return c switch
        {
            Models.Pages.Indexing.ActionColumn a => new LegacyActionColumn(a),
            Models.Pages.Indexing.FieldColumn f => new LegacyFieldColumn(f),
            Models.Pages.Indexing.FileInformationColumn f => new LegacyFileInformationColumn(f),
            Models.Pages.Indexing.ThumbnailColumn t => new LegacyThumbnailColumn(t),
            Models.Pages.Indexing.StatusColumn => new LegacyStatusColumn(),
            Models.Pages.Indexing.ItemHistoryColumn i => new LegacyItemHistoryColumn(i),
            _ => null
        };
    }

    private void loadBulkActions(RIAPage page)
    {
        // Also deferred, so an action toggled after construction counts on the next enumeration.
        // For example, an action that is enabled but not flagged as bulk is left out.
        BulkActions = page.Actions
            .Where(y => y.Enabled && y.BulkAction)
            .Select((Models.Pages.Indexing.CustomActions.CustomAction action) => new LegacyBulkAction(action));
    }

    public bool Enabled { get; private set; }
    public bool ShowThumbnails { get; private set; }
    public IEnumerable<ICustomColumn> Columns { get; private set; }
    public IEnumerable<IBulkAction> BulkActions { get; private set; }
}
