/*
 * A dashboard panel for a single item, read from a provider with an optional data source and
 * query, at a refresh rate.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    public class DataPanelSingleItem : DataPanel, IDataPanelConnection
    {
        public string Provider { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public int RefreshRate { get; set; }
    }
}
