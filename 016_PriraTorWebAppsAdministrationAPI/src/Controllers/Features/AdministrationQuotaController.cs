/*
 * Serves read-only administrator quota data for three pools, indexing, forms and app credits, each
 * through the same trio of routes: a paged summary, a breakdown since a given point, and a list of
 * periods. Every action builds one MediatR request from its query values, sends it with the
 * request's cancellation token and returns the handler's result with 200. The class keeps no state
 * besides the injected mediator, so filtering, paging and date interpretation all happen in the
 * handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Requests.Features.Quota;
using PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Features;

/// <summary>
/// Guarded at class level by the administrator policy and the NorvetraPermission attribute, so none
/// of the actions performs its own access check.
/// </summary>
[Route("api/administration/quota")]
[Authorize(Policy = "administrator")]
[NorvetraPermission("quota", "quota", 0, null, null)]
public class AdministrationQuotaController(IMediator mediator) : Controller
{
    private readonly IMediator _mediator = mediator;

    /// <summary>
    /// Summary query defaults are expired false, since null, skip 0 and take 0, copied into the
    /// request unchanged, so what take 0 means is up to the handler. Example:
    /// ?expired=true&amp;skip=50&amp;take=25 yields Expired true, Since null, Skip 50, Take 25. The
    /// CancellationToken comes first in the list yet MVC still binds it to the request's abort
    /// signal, not to the query.
    /// </summary>
    [HttpGet]
    [Route("indexing")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IndexingPoolSummary[]), Description = "Successfully listed quota")]
    public async Task<IActionResult> GetIndexingQuota(CancellationToken cancellationToken,
        [FromQuery] bool expired = false, [FromQuery] DateTimeOffset? since = null, [FromQuery] int skip = 0, [FromQuery] int take = 0)
    {
        var quotas = await _mediator.Send(new GetIndexingQuotaSummaryRequest()
        {
            Expired = expired,
            Since = since,
            Skip = skip,
            Take = take
        }, cancellationToken);

        return Ok(quotas);
    }

    /// <summary>
    /// Unlike the summary route, since arrives here as a raw string and goes to the request
    /// constructor unparsed, so any date format checking happens in the handler; leaving it out
    /// passes null.
    /// </summary>
    [HttpGet]
    [Route("indexing/breakdown")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Models.Features.QuotaBreakdown.QuotaBreakdownResponseModel), Description = "Successfully listed breakdown")]
    public async Task<IActionResult> GetIndexingQuotaBreakdown([FromQuery] string since = null,
        CancellationToken cancellationToken = default)
    {
        var quotas = await _mediator.Send(new GetIndexingQuotaBreakdownRequest(since), cancellationToken);
        return Ok(quotas);
    }

    /// <summary>
    /// Takes no filters; all three pools return their periods as the same QuotaPeriodModel array
    /// type.
    /// </summary>
    [HttpGet]
    [Route("indexing/periods")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Models.Features.QuotaBreakdown.QuotaPeriodModel[]), Description = "Successfully listed periods")]
    public async Task<IActionResult> GetIndexingQuotaPeriods(CancellationToken cancellationToken = default)
    {
        var quotas = await _mediator.Send(new GetIndexingQuotaPeriodsRequest(), cancellationToken);
        return Ok(quotas);
    }

    /// <summary>
    /// Mirrors the indexing summary with the forms request type, with the same query defaults and
    /// the same unchanged copy into the request.
    /// </summary>
    [HttpGet]
    [Route("forms")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FormsPoolSummary[]), Description = "Successfully listed quota")]
    public async Task<IActionResult> GetFormsQuota(CancellationToken cancellationToken,
        [FromQuery] bool expired = false, [FromQuery] DateTimeOffset? since = null, [FromQuery] int skip = 0, [FromQuery] int take = 0)
    {
        var quotas = await _mediator.Send(new GetFormsQuotaSummaryRequest()
        {
            Expired = expired,
            Since = since,
            Skip = skip,
            Take = take
        }, cancellationToken);
        return Ok(quotas);
    }

    /// <summary>
    /// Same raw-string since passthrough as the indexing breakdown, sent as the forms breakdown
    /// request.
    /// </summary>
    [HttpGet]
    [Route("forms/breakdown")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Models.Features.QuotaBreakdown.QuotaBreakdownResponseModel), Description = "Successfully listed breakdown")]
    public async Task<IActionResult> GetFormsQuotaBreakdown([FromQuery] string since = null,
        CancellationToken cancellationToken = default)
    {
        var quotas = await _mediator.Send(new GetFormsQuotaBreakdownRequest(since), cancellationToken);
        return Ok(quotas);
    }

    [HttpGet]
    [Route("forms/periods")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Models.Features.QuotaBreakdown.QuotaPeriodModel[]), Description = "Successfully listed periods")]
    public async Task<IActionResult> GetFormsQuotaPeriods(CancellationToken cancellationToken = default)
    {
        var quotas = await _mediator.Send(new GetFormsQuotaPeriodsRequest(), cancellationToken);
        return Ok(quotas);
    }

    /// <summary>
    /// App credit summary, with parameter handling identical to the indexing and forms summaries.
    /// </summary>
    [HttpGet]
    [Route("appCredits")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(AppCreditPoolSummary[]), Description = "Successfully listed quota")]
    public async Task<IActionResult> GetAppCreditQuota(CancellationToken cancellationToken,
        [FromQuery] bool expired = false, [FromQuery] DateTimeOffset? since = null, [FromQuery] int skip = 0, [FromQuery] int take = 0)
    {
        var quotas = await _mediator.Send(new GetAppCreditQuotaSummaryRequest()
        {
            Expired = expired,
            Since = since,
            Skip = skip,
            Take = take
        }, cancellationToken);
        return Ok(quotas);
    }

    /// <summary>
    /// Breakdown for app credits; since is again forwarded as an unparsed string, or null when
    /// absent.
    /// </summary>
    [HttpGet]
    [Route("appCredits/breakdown")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Models.Features.QuotaBreakdown.QuotaBreakdownResponseModel), Description = "Successfully listed breakdown")]
    public async Task<IActionResult> GetAppCreditsQuotaBreakdown([FromQuery] string since = null,
        CancellationToken cancellationToken = default)
    {
        var quotas = await _mediator.Send(new GetAppCreditsQuotaBreakdownRequest(since), cancellationToken);
        return Ok(quotas);
    }

    [HttpGet]
    [Route("appCredits/periods")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Models.Features.QuotaBreakdown.QuotaPeriodModel[]), Description = "Successfully listed periods")]
    public async Task<IActionResult> GetAppCreditsQuotaPeriods(CancellationToken cancellationToken = default)
    {
        var quotas = await _mediator.Send(new GetAppCreditsQuotaPeriodsRequest(), cancellationToken);
        return Ok(quotas);
    }

}
