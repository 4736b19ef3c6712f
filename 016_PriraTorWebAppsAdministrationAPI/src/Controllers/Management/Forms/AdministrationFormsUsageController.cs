/*
 * Administrator endpoints for forms usage. One returns usage statistics for a requested graph
 * type. The other reports, as a bool, whether the usage feature can be used. Both send one request
 * through MediatR with the request's cancellation token and return the handler's result with 200.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Administration.API.Requests.Management.Forms.Usage;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Forms;

[Authorize(Policy = "administrator")]
[Route("api/administration/formsUsage")]
public class AdministrationFormsUsageController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationFormsUsageController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [Route("")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.formsManagement",
        3
    )]
    [SwaggerResponse(HttpStatusCode.OK, typeof(FormsUsageStatisticsResult))]
    public async Task<IActionResult> GetUsageStatistics(UsageStatisticType graphType,
        CancellationToken cancellationToken = default)
    {
        // graphType has no binding attribute, so on this GET it is read from the query string. The
        // token lets the handler stop if the client disconnects.
        var result = await _mediator.Send(new GetFormsUsageStatisticsRequest(graphType), cancellationToken);
        return Ok(result);
    }

    [HttpGet]
    [Route("canUse")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.formsManagement",
        3
    )]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> GetCanUseUsage(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new CanUseFormsUsageRequest(), cancellationToken);
        return Ok(result);
    }
}
