/*
 * Wraps an ActionColumn model as an IActionColumn; the wrapper declares no members of its own.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing
{
    internal class LegacyActionColumn : IActionColumn
    {
        public LegacyActionColumn(ActionColumn actionColumn)
        { }
    }
}
