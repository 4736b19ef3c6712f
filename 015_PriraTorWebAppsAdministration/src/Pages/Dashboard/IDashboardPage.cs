/*
 * Describes a dashboard page: a list of fields laid out in ColumnCount columns, plus its data
 * panels.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;

namespace PriraTor.WebApps.Administration.Pages.Dashboard
{
    public interface IDashboardPage : IPage
    {
        List<Field> Fields { get; }
        
        int ColumnCount { get; }
        
        List<DataPanel> DataPanels { get; }
    }
}
