/*
 * A page contract that adds a settable field list and column count to app page and export
 * behaviour.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public interface IFieldedPage : IAppPage, IExportable
    {
        List<PriraTor.WebApps.Administration.Fields.Field> Fields { get; set; }
        int ColumnCount { get; set; }
    }
}
