/*
 * A dashboard chart panel with a chart type and a data connection: a provider, optional data
 * source and query ids, and a refresh rate.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    public class DataPanelChart : DataPanel, IDataPanelConnection
    {
        public string ChartType { get; set; }
        public string Provider { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public int RefreshRate { get; set; }
    }
}
