/*
 * Provides the HTTP actions for managing external API instances and for browsing the endpoint
 * types and capability templates that instances are configured from. Each action builds a request
 * object from its route values, its body or no input at all, sends it through the injected
 * mediator and wraps whatever comes back in an HTTP result. The controller keeps no state of its
 * own beyond the mediator. Instance actions sit under api/instances and catalogue actions under
 * endpoints. Update is the only action that sends two requests, and their order matters: it writes
 * the change first, then reads the same instance back.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;

namespace PriraTor.WebApps.Administration.API.Controllers.Features
{
    /// <summary>
    /// Only callers passing the "administrator" policy reach these actions, and NorvetraPermission ties
    /// the controller to the "externalApis" permission keys. Every action only forwards to a
    /// MediatR handler and returns its result.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("administration/externalApi")]
    [NorvetraPermission("externalApis", "externalApis")]
    public class AdministrationExternalApiController : Controller
    {
        /// <summary>
        /// Set once by the constructor and then only read, so each action shares the same mediator
        /// for the lifetime of the controller instance.
        /// </summary>
        private readonly IMediator _mediator;
        public AdministrationExternalApiController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Sends a request with no filter arguments, so which instances are listed and in what
        /// order is decided entirely by the handler.
        /// </summary>
        [HttpGet]
        [Route("api/instances")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ApiInstanceSummaryModel[]), Description = "Successfully listed external api endpoints")]
        public async Task<IActionResult> GetApiInstances(CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new GetApiInstancesRequest(), cancellationToken);

            return Ok(response);
        }

        /// <summary>
        /// The JSON body is bound into CreateApiInstanceModel and passed on as it is, with no
        /// checks in this action, so any validation of the new instance belongs to the handler.
        /// </summary>
        [HttpPost]
        [Route("api/instances")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ApiInstanceConfigurationModel), Description = "Successfully created external api endpoint")]
        public async Task<IActionResult> CreateApiInstance([FromBody] CreateApiInstanceModel apiInstance, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new CreateApiInstanceRequest(apiInstance), cancellationToken);

            return Ok(response);
        }

        /// <summary>
        /// Because this class has no automatic model-state check, a route segment that does not
        /// parse as a Guid leaves apiInstanceId at Guid.Empty, and that value is still sent to the
        /// handler.
        /// </summary>
        [HttpGet]
        [Route("api/instances/{apiInstanceId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ApiInstanceConfigurationModel), Description = "Successfully retrieved external api endpoint apiInstance")]
        public async Task<IActionResult> GetEndpointConfiguration(Guid apiInstanceId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new GetApiInstanceRequest(apiInstanceId), cancellationToken);

            return Ok(response);
        }

        /// <summary>
        /// The instance id comes only from the route, and the body carries the changes to apply to
        /// that instance.
        /// </summary>
        [HttpPut]
        [Route("api/instances/{apiInstanceId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ApiInstanceConfigurationModel), Description = "Successfully created external api endpoint apiInstance")]
        public async Task<IActionResult> UpdateEndpoint(Guid apiInstanceId, [FromBody] UpdateApiInstanceModel endpoint, CancellationToken cancellationToken)
        {
            // The handler's result, if any, is discarded; the instance is read back afterwards so the
            // response carries the configuration model the Swagger attribute declares.
            await _mediator.Send(new UpdateApiInstanceRequest(apiInstanceId, endpoint), cancellationToken);

            // This read runs only after the update has been awaited, so it returns the stored
            // state after the change; swapping the two sends would return the configuration from
            // before the update.
            var response = await _mediator.Send(new GetApiInstanceRequest(apiInstanceId), cancellationToken);

            return Ok(response);
        }

        [HttpDelete]
        [Route("api/instances/{apiInstanceId}")]
        [SwaggerResponse(HttpStatusCode.NoContent, typeof(void), Description = "Successfully removed external api endpoint")]
        public async Task<IActionResult> RemoveEndpoint(Guid apiInstanceId, CancellationToken cancellationToken)
        {
            // Any result from the remove handler is ignored, and the client gets a 204 with no
            // body once the send completes.
            await _mediator.Send(new RemoveApiInstanceRequest(apiInstanceId), cancellationToken);

            return NoContent();
        }

        /// <summary>
        /// Endpoint types are addressed by string ids, unlike instances, which use Guids; the
        /// routes below take those ids straight from the path.
        /// </summary>
        [HttpGet]
        [Route("endpoints")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EndpointSummaryModel[]), Description = "Successfully retrieved available endpoint types")]
        public async Task<IActionResult> GetEndpointTypes(CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new GetEndpointsRequest(), cancellationToken);

            return Ok(response);
        }

        [HttpGet]
        [Route("endpoints/{endpointId}/template")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EndpointTemplateModel), Description = "Successfully retrieved configuration for endpoint")]
        public async Task<IActionResult> GetEndpointTypeConfiguration(string endpointId, CancellationToken cancellationToken)
        {
            // The endpointId is forwarded as raw text with no format check here, so how an unknown
            // id is reported depends on the handler.
            var response = await _mediator.Send(new GetEndpointTemplateRequest(endpointId), cancellationToken);

            return Ok(response);
        }

        [HttpGet]
        [Route("endpoints/{endpointId}/capabilities/{capabilityId}/template")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EndpointCapabilityTemplateResponse), Description = "Successfully got capability template")]
        public async Task<IActionResult> GetEndpointTypeCapabilityConfiguration(string endpointId, string capabilityId, CancellationToken cancellationToken)
        {
            // Both path segments are passed positionally, endpointId first and capabilityId
            // second, so the order of the constructor arguments must stay matched to the route.
            var response = await _mediator.Send(new GetEndpointCapabilityTemplateRequest(endpointId, capabilityId), cancellationToken);

            return Ok(response);
        }

        [HttpGet]
        [Route("endpoints/{endpointId}/capabilities")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EndpointCapabilitiesResponse), Description = "Successfully got capabilities")]
        public async Task<IActionResult> GetEndpointTypeCapabilities(string endpointId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new GetEndpointCapabilitiesRequest(endpointId), cancellationToken);

            return Ok(response);
        }
    }
}
