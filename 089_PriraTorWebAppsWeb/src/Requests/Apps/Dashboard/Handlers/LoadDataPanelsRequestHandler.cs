/*
 * Builds the list of tiles for a dashboard page, one per enabled panel, in the order the page
 * lists them. Connection panels are loaded one at a time by sending a
 * LoadDataTileConnectionRequest through MediatR. Other panels are turned into tiles by the static
 * mapper built from DashboardProfile. A failure on one panel is logged and becomes an error tile,
 * so the rest of the dashboard still loads.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;
using PriraTor.WebApps.Web.Authentication;
using PriraTor.WebApps.Web.Models;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Models;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Notifications;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests.Models;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard.Handlers;

public class LoadDataPanelsRequestHandler : IRequestHandler<LoadDataPanelsRequest, LoadDataPanelsResponse>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IMediator _mediator;
    private readonly ILogger<LoadDataPanelsRequestHandler> _logger;

    public LoadDataPanelsRequestHandler(IPageManagementService pageManagement, IMediator mediator, ILogger<LoadDataPanelsRequestHandler> logger)
    {
        _pageManagement = pageManagement;
        _mediator = mediator;
        _logger = logger;
    }
    
    
    public async Task<LoadDataPanelsResponse> Handle(LoadDataPanelsRequest request, CancellationToken cancellationToken)
    {
        var response = new LoadDataPanelsResponse();
        // The page id must resolve to an IDashboardPage; its DataPanels supply the tiles.
        var dashboardPage = _pageManagement.GetPage<IDashboardPage>(request.PageId);

        // Disabled panels are skipped, so they produce no tile at all.
        foreach (var DataPanel in dashboardPage.DataPanels.Where(y => !y.Disabled))
        {
            if (DataPanel is IDataPanelConnection)
            {
                try
                {
                    // Each send is awaited before the next panel starts, which keeps the tiles in
                    // panel order.
                    var dataTileConnection =   await _mediator.Send(new LoadDataTileConnectionRequest(request.DashboardFields, request.PageId, request.User, DataPanel.Id), cancellationToken);
                    response.DataTiles.Add(dataTileConnection);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "An error occured when loading data for the dashboard page " + request.PageId);
                    // Mapping works on the panel's runtime type, so a failed DataPanelChart still
                    // gets Type "chart"; only the exception message reaches the client.
                    var failedResponse = Mapper.Map<DataTileConnection>(DataPanel);
                    failedResponse.ErrorMessage = e.Message;
                    response.DataTiles.Add(failedResponse);
                }
            }
            else
            {
                // A DataPanelSpacer picks up the "spacer" map here; other panels use the base
                // DataPanel map.
                var result = Mapper.Map<DataTile>(DataPanel);
                response.DataTiles.Add(result);
            }
        }

        return response;
    }

    /// <summary>
    /// The mapper is built once, when the handler type is first used, and is shared by all
    /// instances.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => { cfg.AddProfile<DashboardProfile>(); })
        .CreateMapper();
}
