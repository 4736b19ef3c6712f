/*
 * Serves the administrator license API under api/administration/license: reading the current
 * license, installing one from an uploaded file, configuring a cloud license from an access token,
 * and resyncing it by hand. Each action builds one request, sends it through MediatR with the
 * request's cancellation token, and returns the handler's result as 200 OK.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.License;
using PriraTor.WebApps.Administration.API.Requests.License;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

[Authorize(Policy = "administrator")]
[Route("api/administration/license")]
[NorvetraPermission("license", "license")]
public class AdministrationLicenseController : Controller
{
    private readonly IMediator _mediator;
    private readonly ILogger<AdministrationLicenseController> _logger;

    public AdministrationLicenseController(IMediator mediator, ILogger<AdministrationLicenseController> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }
    
    /// <summary>
    /// Gets current license
    /// </summary>
    [HttpGet]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(LicenseModel), Description = "License retrieved")]
    public async Task<IActionResult> GetLicense(CancellationToken cancellationToken = default)
    {
        var settings = await _mediator.Send(new GetLicenseRequest(), cancellationToken);

        return Ok(settings);
    }
    
    /// <summary>
    /// Sets the license
    /// </summary>
    [HttpPost]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "License saved")]
    public async Task<IActionResult> SetLicense(IFormFile licenseFile,
        CancellationToken cancellationToken)
    {
        // licenseFile binds from the multipart form field of the same name, and the handler's
        // reply goes back to the client unchanged.
        var license = await _mediator.Send(new SetLicenseRequest(licenseFile), cancellationToken);

        return Ok(license);
    }
    
    /// <summary>
    /// Syncs cloud license
    /// </summary>
    [HttpPost]
    [Route("cloud/configure")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SyncCloudLicenseResponse), Description = "Sync cloud license")]
    public async Task<IActionResult> SetCloudLicense([FromBody]string accessToken, CancellationToken cancellationToken = default)
    {
        // The access token arrives as a JSON string body, so it must be sent quoted; it reaches
        // the handler untouched.
        var request = new SyncCloudLicenseRequest(accessToken);
        
        var result = await _mediator.Send(request, cancellationToken);

        return Ok(result);
    }
    
    /// <summary>
    /// Syncs cloud license
    /// </summary>
    [HttpPost]
    [Route("cloud/sync")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SyncCloudLicenseResponse), Description = "Manually sync cloud license")]
    public async Task<IActionResult> CheckUpdatesCloudLicense(CancellationToken cancellationToken = default)
    {
        // Takes no input at all; the handler works from whatever it already holds, and its sync
        // response is returned in the same shape as for cloud/configure.
        var result = await _mediator.Send(new CheckUpdatesCloudLicenseRequest(), cancellationToken);

        return Ok(result);
    }
}
