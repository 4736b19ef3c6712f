using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Usage;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

/// <summary>
/// The route here is indexing/usage, unlike the indexingManagement prefix used by the other
/// indexing controllers, and these endpoints need only Read access.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/indexing/usage")]
public class AdministrationIndexingUsageController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationIndexingUsageController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Gets the usage statistics for the given graph type
    /// </summary>
    /// <param name="graphType">The graph type</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>The usage statistics result</returns>
    [HttpGet]
    [Route("")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.usage", AccessLevel.Read, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingUsageStatisticsResult), Description = "")]
    public async Task<IActionResult> GetUsageStatistics(UsageStatisticType graphType, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new GetIndexingUsageStatisticsRequest(graphType), cancellationToken);
        return Ok(response);
    }

    /// <summary>
    /// Gets whether or not the indexing usage admin page can be used
    /// </summary>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>A bool indicating if the indexing usage page can be used.</returns>
    [HttpGet]
    [Route("canUse")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.usage", AccessLevel.Read, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "")]
    public async Task<IActionResult> GetCanUseUsage(CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new CanUseIndexingUsageRequest(), cancellationToken);
        return Ok(response);
    }
}
