// Written for the build: the dashboard app page model that AdministrationAppsDashboardController takes and
// returns and AdministrationDashboardPageProfile maps to and from 017's DPDPage; not shipped. Members
// mirror DPDPage and the permission lists the profile fills.
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;

/// <summary>
/// A dashboard page: its fields, its data panels and who may view or own it.
/// </summary>
public class DashboardPage : FieldedPageBase
{
    public Permissions Permissions { get; set; } = new();
    public List<DataPanel> DataPanels { get; set; } = new();
    public bool FullWidth { get; set; }
}

/// <summary>
/// Users (viewers) and Owners of the page.
/// </summary>
public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}
