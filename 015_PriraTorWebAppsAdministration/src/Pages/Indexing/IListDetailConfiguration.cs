/*
 * Configures the detail view of an indexing list: thumbnails, custom columns and the bulk actions
 * it offers.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IListDetailConfiguration
    {
        bool Enabled { get; }

        bool ShowThumbnails { get; }

        IEnumerable<ICustomColumn> Columns { get; }

        IEnumerable<IBulkAction> BulkActions { get; }
    }
}
