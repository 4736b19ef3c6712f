/*
 * Wraps an item-history column model as an IItemHistoryColumn, keeping none of the passed model's
 * data.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyItemHistoryColumn : IItemHistoryColumn
{
    public LegacyItemHistoryColumn(ItemHistoryColumn itemHistoryColumn)
    {
    }
}
