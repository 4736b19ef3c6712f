// Written for the build: the dashboard data panel models (the API side of 015's
// Pages.Dashboard.DataPanels) that DashboardPage holds, DataPanelTypeFactory creates by their "type"
// and the DataPanel*Converter classes and DataPanelProfile map; not shipped. Members mirror 015's panels.
using System;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.Converter;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;

[JsonConverter(typeof(DataPanelTypeFactory))]
public abstract class DataPanel
{
    /// <summary>"table", "single", "spacer" or "chart".</summary>
    public string Type { get; set; }
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Disabled { get; set; }
    public string Icon { get; set; }
    public string FontColour { get; set; }
    public string PanelColour { get; set; }
    public string ColumnSpan { get; set; }
    public string RowSpan { get; set; }
}

public class DataPanelSingleItem : DataPanel, IDataPanelConnection
{
    public string Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
    public int RefreshRate { get; set; }
}

public class DataPanelSpacer : DataPanel
{
}

public class DataPanelTable : DataPanel, IDataPanelConnection
{
    public string Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
    public int RefreshRate { get; set; }
    public bool ShowExport { get; set; }
    public int Pagination { get; set; }
}

public class DataPanelChart : DataPanel, IDataPanelConnection
{
    public string ChartType { get; set; }
    public string Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
    public int RefreshRate { get; set; }
}
