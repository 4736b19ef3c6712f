/*
 * Exposes administrator-only HTTP endpoints for capture devices and scan profiles. Each action
 * builds a request object, passes it to the injected mediator with the caller's cancellation
 * token, and wraps the result in an HTTP response. The mediator is the only state the controller
 * holds, so the actions do not depend on each other. The scan-profile update is the one action
 * that chains two requests, writing first and then reading back.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;
using PriraTor.WebApps.Administration.API.Models.Features.ScanProfiles;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;

namespace PriraTor.WebApps.Administration.API.Controllers.Features
{
    /// <summary>
    /// The route prefix, authorization policy and permission attribute here apply to every action
    /// in the class.
    /// </summary>
    [Route("api/administration/captureDevices")]
    [Authorize(Policy = "administrator")]
    [NorvetraPermission("capture", "capture")]
    public class AdministrationCaptureDevicesController : Controller
    {
        private readonly IMediator _mediator;
        
        public AdministrationCaptureDevicesController(IMediator mediator)
        {
            _mediator = mediator;
        }
        
        [HttpGet("throughput/pools")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CapturePools), Description = "Returns a list of pools for capture devices")]
        public async Task<IActionResult> GetPools(bool expired = false, CancellationToken cancellationToken = default)
        {
            var pools = await _mediator.Send(new Requests.Features.CaptureDevices.GetPools.Request(expired), cancellationToken);
            return Ok(pools);
        }

        [HttpGet("devices")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CaptureDevices), Description = "Returns a list of capture devices that are currently registered")]
        public async Task<IActionResult> GetDevices(CancellationToken cancellationToken)
        {
            var devices = await _mediator.Send(new Requests.Features.CaptureDevices.GetDevices.Request(), cancellationToken);
            return Ok(devices);
        }

        [HttpDelete("devices/{id}")]
        [SwaggerResponse(HttpStatusCode.Accepted, typeof(void), Description = "De-registers a capture device")]
        public async Task<IActionResult> DeregisterDevice(string id, CancellationToken cancellationToken)
        {
            // The de-register action sends a revoke request and ignores any result. It answers 202
            // with no body only after the awaited send completes.
            await _mediator.Send(new Requests.Features.CaptureDevices.RevokeDevice.Request(id), cancellationToken);
            return Accepted();
        }

        [HttpGet("scanProfiles")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ScanProfile[]), Description = "Gets a list of scan profiles for this instance")]
        public async Task<IActionResult> GetScanProfiles(CancellationToken cancellationToken)
        {
            var profiles = await _mediator.Send(new Requests.Features.CaptureDevices.GetProfiles.Request(), cancellationToken);
            return Ok(profiles);
        }

        [HttpPut("scanProfiles")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ScanProfile[]), Description = "Updated all scan profiles")]
        public async Task<IActionResult> UpdateScanProfiles([FromBody] ScanProfile[] profiles, CancellationToken cancellationToken)
        {
            // The update is awaited before the profiles are re-read. Reading earlier could return
            // the old set. The response carries the stored profiles rather than echoing the posted
            // array.
            await _mediator.Send(new Requests.Features.CaptureDevices.UpdateScanProfiles.Request(profiles), cancellationToken);
            var updatedProfiles = await _mediator.Send(new PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices.GetProfiles.Request(), cancellationToken);
            return Ok(updatedProfiles);
        }
    }
}
