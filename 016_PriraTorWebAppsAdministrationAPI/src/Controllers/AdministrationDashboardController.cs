/*
 * Serves the administration dashboard as HTTP GET endpoints under api/administration/dashboard.
 * Each action wraps its inputs in a request object, sends it through the injected MediatR mediator
 * and returns the handler's result through Ok. The mediator is the only state the controller
 * holds, so no action depends on another and they can be called in any order. The three quota
 * actions share the same expired, since, skip and take query parameters and pass them through
 * unchanged, which leaves filtering and paging to the handlers. The cancellation token that
 * ASP.NET Core binds to the HTTP request is forwarded to every Send, so an aborted request can
 * stop the handler's work.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;
using PriraTor.WebApps.Administration.API.Models.License;
using PriraTor.WebApps.Administration.API.Requests.Database;
using PriraTor.WebApps.Administration.API.Requests.Features.Quota;
using PriraTor.WebApps.Administration.API.Requests.License;
using PriraTor.WebApps.Administration.API.Requests.Pages;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using MediatR;
using PriraTor.WebApps.Administration.API.Requests.Dashboard;
using PriraTor.WebApps.Administration.API.Requests.Features.Quota;
using PriraTor.WebApps.Administration.API.Requests.Pages;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Every action here requires the "administrator" policy but skips the per-action NorvetraPermission
/// check, so any administrator can read every dashboard panel without a specific admin-action
/// grant.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/dashboard")]
[NorvetraPermissionIgnore]
public class AdministrationDashboardController : Controller
{
    /// <summary>
    /// The DI container injects this into each controller instance. Every action routes its work
    /// through it, so no action here reads data directly.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationDashboardController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [Route("databaseStatus")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetDatabaseStatusModel), Description = "Get the status of the database connection")]
    public async Task<IActionResult> GetDatabaseStatus(CancellationToken cancellationToken = default)
    {
        // The request carries no parameters, so the handler alone decides what to report. Ok wraps
        // the result as a 200 body, but with ASP.NET Core's default formatters a null result
        // produces 204 No Content instead.
        var result = await _mediator.Send(new GetDatabaseStatusRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet]
    [Route("authorityServerStatus")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetAuthorityServerStatusModel), Description = "Get the status of the authority server")]
    public async Task<IActionResult> GetAuthorityServerStatus(CancellationToken cancellationToken = default)
    {
        // This follows the same parameterless send-and-return pattern as the database status
        // action.
        var result = await _mediator.Send(new GetAuthorityServerStatusRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet]
    [Route("integrationStatus")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetIntegrationStatusModel), Description = "Get the status of the integration server")]
    public async Task<IActionResult> GetIntegrationStatus(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetIntegrationStatusRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet]
    [Route("indexingStatistics")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetIndexingStatisticsModel), Description = "Get the statistics for RIA")]
    public async Task<IActionResult> GetIndexingStatistics(CancellationToken cancellationToken = default)
    {
        // Like the other status panels, this takes no filters and returns the handler's model
        // unchanged.
        var result = await _mediator.Send(new GetIndexingStatisticsRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet]
    [Route("formStatistics")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetFormStatisticsModel), Description = "Get the statistics for DFA")]
    public async Task<IActionResult> GetFormStatistics(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetFormStatisticsRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet]
    [Route("priratorServerStatus")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetPriratorServerStatusModel), Description = "Get the statistics for Prirator servers")]
    public async Task<IActionResult> GetPriratorServerStatus(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetPriratorServerStatusRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet]
    [Route("license")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(LicenseModel), Description = "License retrieved")]
    public async Task<IActionResult> GetLicense(CancellationToken cancellationToken = default)
    {
        // The token is passed by name here, which binds to the same Send parameter that the other
        // actions fill by position.
        var license = await _mediator.Send(new GetLicenseRequest(), cancellationToken: cancellationToken);

        return Ok(license);
    }

    /// <summary>
    /// The cancellation token comes first and has no default because C# requires optional
    /// parameters to follow required ones, and ASP.NET Core still binds it from the request. The
    /// query values bind by name. For example, ?expired=true&amp;skip=20&amp;take=10 gives
    /// Expired=true, Since=null, Skip=20 and Take=10, and a bare call sends false, null, 0 and 0.
    /// </summary>
    [HttpGet]
    [Route("indexing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPoolSummary[]), Description = "Successfully listed quota")]
    public async Task<IActionResult> GetIndexingQuota(CancellationToken cancellationToken, [FromQuery] bool expired = false, [FromQuery] DateTimeOffset? since = null, [FromQuery] int skip = 0, [FromQuery] int take = 0)
    {
        // All four values are copied into the request as received. How a Take of 0 or a null Since
        // is read is up to the handler.
        var quotas = await _mediator.Send(new GetIndexingQuotaSummaryRequest
        {
            Expired = expired,
            Since = since,
            Skip = skip,
            Take = take
        }, cancellationToken: cancellationToken);

        return Ok(quotas);
    }

    [HttpGet]
    [Route("forms")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(FormsPoolSummary[]), Description = "Successfully listed quota")]
    public async Task<IActionResult> GetFormsQuota(CancellationToken cancellationToken, [FromQuery] bool expired = false, [FromQuery] DateTimeOffset? since = null, [FromQuery] int skip = 0, [FromQuery] int take = 0)
    {
        // This uses the same pass-through of expired, since, skip and take as the indexing quota,
        // but sends a forms summary request.
        var quotas = await _mediator.Send(new GetFormsQuotaSummaryRequest
        {
            Expired = expired,
            Since = since,
            Skip = skip,
            Take = take
        }, cancellationToken: cancellationToken);

        return Ok(quotas);
    }

    [HttpGet]
    [Route("appCredits")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AppCreditPoolSummary[]), Description = "Successfully listed quota")]
    public async Task<IActionResult> GetAppCreditQuota(CancellationToken cancellationToken, [FromQuery] bool expired = false, [FromQuery] DateTimeOffset? since = null, [FromQuery] int skip = 0, [FromQuery] int take = 0)
    {
        // This is the third copy of the quota pass-through, this time for app credit pools.
        var quotas = await _mediator.Send(new GetAppCreditQuotaSummaryRequest
        {
            Expired = expired,
            Since = since,
            Skip = skip,
            Take = take
        }, cancellationToken: cancellationToken);

        return Ok(quotas);
    }

    /// <summary>
    /// Unlike the status actions, this token has no default value, but ASP.NET Core supplies it
    /// from the request either way.
    /// </summary>
    [HttpGet]
    [Route("azure")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Check if system is using azure blob")]
    public async Task<IActionResult> CheckUsingAzure(CancellationToken cancellationToken)
    {
        // The response is documented as a bool, and the handler's value is returned exactly as
        // produced.
        var resultModel = await _mediator.Send(new CheckAzureStorageRequest(), cancellationToken);
            
        return Ok(resultModel);
    }

    [HttpGet]
    [Route("azureStatus")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AzureStatusModel), Description = "Gets info on the azure storage account")]
    public async Task<IActionResult> GetAzureStatus(CancellationToken cancellationToken)
    {
        // This is a separate request from the check above and returns the storage account model,
        // not a flag.
        var resultModel = await _mediator.Send(new GetAzureStorageRequest(), cancellationToken);
            
        return Ok(resultModel);
    }
}
