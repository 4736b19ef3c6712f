/*
 * Serves indexing management usage data for a page. Both actions wrap their inputs in a MediatR
 * request and return the handler's result as 200, behind the class-level page, license and
 * authorization filters.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Usage;
using PriraTor.WebApps.App.Indexing.API.Requests.Usage;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.App.Indexing.API.Controllers;

[PageEnabledFilter]
[LicensedApi("RIA")]
[Authorize]
[Route("api/indexing/usage")]
public class IndexingUsageController : Controller
{
    private readonly IMediator _mediator;

    public IndexingUsageController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Gets the indexing usage statistics
    /// </summary>
    [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingManagementUsageStatisticsResult), Description = "")]
    [HttpGet("{pageId}")]
    public async Task<IActionResult> GetUsageStatistics(
        string pageId,
        IndexingManagementUsageStatisticType graphType,
        CancellationToken cancellationToken = default
        )
    {
        // graphType is not in the route, so it binds from the query string. When it is missing or
        // not a valid name, it stays at its default, Last24Hours (value 0), and the failure is
        // recorded only in ModelState.
        var result = await _mediator.Send(new GetIndexingManagementUsageStatisticsRequest(graphType, pageId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Gets whether user can use indexing management usage
    /// </summary>
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "")]
    [HttpGet("{pageId}/canUse")]
    public async Task<IActionResult> GetCanUseUsage(string pageId, CancellationToken cancellationToken = default)
    {
        // The request carries no arguments; the bool the handler returns becomes the 200 body.
        var result = await _mediator.Send(new CanUseIndexingManagementUsageRequest(), cancellationToken);
        return Ok(result);
    }
}
