using System;
using System.Data;

namespace PriraTor.WebApps.Web.Models.Apps.Dashboard;

/// <summary>
/// A dashboard panel as the client renders it; DashboardProfile maps it from the panel's configuration and
/// sets Type to the kind of tile.
/// </summary>
public class DataTile
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Icon { get; set; }
    public string FontColour { get; set; }
    public string PanelColour { get; set; }
    public string ColumnSpan { get; set; }
    public string RowSpan { get; set; }
    public string Type { get; set; }
}

/// <summary>
/// A tile of a panel that loads data through a connection: Data holds the rows of its query, ErrorMessage why the load
/// failed.
/// </summary>
public class DataTileConnection : DataTile
{
    public DataTable Data { get; set; }
    public string ErrorMessage { get; set; }
}
