/*
 * An MVC controller under the app/dashboard route that renders a dashboard page and serves its
 * data through two POST endpoints. Each action wraps the route's page id, plus any request input,
 * in a MediatR request and sends it through the injected mediator. It returns either the view with
 * the resulting page model or an HTTP 200 carrying the handler's result. The only state it holds
 * is the mediator. The POST actions also pass the current User principal and the JSON body payload
 * on to their handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Models;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests.Models;
using MediatR;

namespace PriraTor.WebApps.Web.Controllers.Apps
{
    [PageEnabledFilter]
    [Licensed("DPD")]
    [Authorize]
    [Route("app/dashboard")]
    public class DashboardController : Controller
    {
        private readonly IMediator _mediator;

        public DashboardController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("{pageId}")]
        public async Task<ActionResult> Index(string pageId)
        {
            // The raw route id goes into ViewBag so the view has it alongside the model returned
            // by the handler.
            ViewBag.PageId = pageId;

            DPDPageModel model = await _mediator.Send(new DashboardPageRequest(pageId));
   
            return View(model);
        }

        [HttpPost]
        [Route("{pageId}/loadDataTiles")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(LoadDataPanelsResponse), Description = "Receive the data from the dashboard")]
        public async Task<ActionResult> loadDataTiles(string pageId, [FromBody] DashboardFieldsPayload dashboardFields, CancellationToken cancellationToken = new CancellationToken())
        {
            // ASP.NET Core binds the CancellationToken parameter to the request-aborted token, so
            // the default value applies only when the method is called directly.
            var req = new LoadDataPanelsRequest(dashboardFields, pageId, User);
                        
            var results = await _mediator.Send(req, cancellationToken);

            return Ok(results);
        }

        [HttpPost]
        [Route("{pageId}/loadDataTile")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(LoadDataPanelsResponse), Description = "Receive the data from the dashboard")]
        public async Task<ActionResult> loadDataTile(string pageId, Guid dataPanelId, [FromBody] DashboardFieldsPayload dashboardFields, CancellationToken cancellationToken = new CancellationToken())
        {
            // dataPanelId is not in the route template or marked FromBody, so model binding takes
            // it from elsewhere in the request, such as the query string.
            var req = new LoadDataTileConnectionRequest(dashboardFields, pageId, User, dataPanelId);

            var result = await _mediator.Send(req, cancellationToken);

            return Ok(result);
        }
    }
}
