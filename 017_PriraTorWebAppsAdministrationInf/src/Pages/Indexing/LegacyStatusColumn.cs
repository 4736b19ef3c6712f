/*
 * Represents the status column as an IStatusColumn that takes no settings and holds no state.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyStatusColumn : IStatusColumn
{
    public LegacyStatusColumn()
    {
    }
}
