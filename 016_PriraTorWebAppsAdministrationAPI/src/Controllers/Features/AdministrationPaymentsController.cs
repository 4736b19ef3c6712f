/*
 * Exposes administrator HTTP endpoints for three areas: configured payment provider instances, the
 * provider types with their templates and capabilities, and transactions. Each action turns its
 * route, query and body values into one MediatR request, awaits a single Send and wraps the result
 * in an HTTP response. The controller keeps no state besides the injected mediator, so validation,
 * persistence and error handling all live in the request handlers. Access is gated at class level,
 * and no route adds a check of its own.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Requests.Features.Payments;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Features;

/// <summary>
/// Configured instances are addressed by Guid route values and provider types by string ids, under
/// separate instances/ and providers/ segments; the administrator policy and the NorvetraPermission
/// attribute here apply to every action below.
/// </summary>
[Route("api/administration/payments")]
[Authorize(Policy = "administrator")]
[NorvetraPermission("payments", "payments", 0, null, null)]
public class AdministrationPaymentsController(IMediator mediator) : Controller
{
    /// <summary>
    /// The only collaborator; every action forwards its work through this mediator.
    /// </summary>
    private readonly IMediator _mediator = mediator;

    /// <summary>
    /// Returns whatever the handler produced with 200; an empty collection from the handler still
    /// gives a 200 with an empty array body.
    /// </summary>
    [HttpGet]
    [Route("instances")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InstanceSummaryModel[]), Description = "Successfully listed payment providers")]
    public async Task<IActionResult> GetInstances(CancellationToken cancellationToken)
    {
        var instances = await _mediator.Send(new GetInstancesRequest(), cancellationToken);
        return Ok(instances);
    }

    /// <summary>
    /// The body binds to CreateInstanceModel, and the handler's resulting configuration is sent
    /// back with 200 rather than 201 Created, with no Location header set.
    /// </summary>
    [HttpPost]
    [Route("instances")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InstanceConfigurationModel), Description = "Successfully created payment provider")]
    public async Task<IActionResult> CreateInstance([FromBody] CreateInstanceModel instance, CancellationToken cancellationToken)
    {
        var model = await _mediator.Send(new CreateInstanceRequest(instance), cancellationToken);
        return Ok(model);
    }

    /// <summary>
    /// Returns 200 with the handler's result; if the handler returns null, MVC's default no-content
    /// output formatter writes Ok(null) as 204 rather than a 404.
    /// </summary>
    [HttpGet]
    [Route("instances/{instanceId}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InstanceConfigurationModel), Description = "Successfully retrieved payment provider instance")]
    public async Task<IActionResult> GetProviderConfiguration(Guid instanceId, CancellationToken cancellationToken)
    {
        var instance = await _mediator.Send(new GetInstanceRequest(instanceId), cancellationToken);
        return Ok(instance);
    }

    /// <summary>
    /// The route id and the body travel together in one request; the action answers with an empty
    /// 200 once the handler completes, so a caller wanting the stored configuration must issue the
    /// GET on the same route afterwards.
    /// </summary>
    [HttpPut]
    [Route("instances/{instanceId}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InstanceConfigurationModel), Description = "Successfully created payment provider instance")]
    public async Task<IActionResult> UpdateProvider(Guid instanceId, [FromBody] UpdateInstanceModel provider, CancellationToken cancellationToken)
    {
        await _mediator.Send(new UpdateInstanceRequest(instanceId, provider), cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Replies 204 with no body after the handler finishes; exceptions from the handler propagate
    /// because nothing in this action catches them.
    /// </summary>
    [HttpDelete]
    [Route("instances/{instanceId}")]
    [SwaggerResponse(System.Net.HttpStatusCode.NoContent, typeof(void), Description = "Successfully removed payment provider")]
    public async Task<IActionResult> RemoveProvider(Guid instanceId, CancellationToken cancellationToken)
    {
        await _mediator.Send(new RemoveInstanceRequest(instanceId), cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Enable and disable share the instances/{instanceId}/enabled route: PUT on it turns the
    /// instance on and DELETE on the same path turns it off, each replying with an empty 200.
    /// </summary>
    [HttpPut]
    [Route("instances/{instanceId}/enabled")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Successfully enabled provider")]
    public async Task<IActionResult> EnableProvider(Guid instanceId, CancellationToken cancellationToken)
    {
        await _mediator.Send(new EnableInstanceRequest(instanceId), cancellationToken);
        return Ok();
    }

    [HttpDelete]
    [Route("instances/{instanceId}/enabled")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Successfully disabled provider instance")]
    public async Task<IActionResult> DisableProvider(Guid instanceId, CancellationToken cancellationToken)
    {
        await _mediator.Send(new DisableInstanceRequest(instanceId), cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Lists provider types, which are distinct from configured instances; the template and
    /// capability routes below take a provider type's string id rather than an instance Guid.
    /// </summary>
    [HttpGet]
    [Route("providers")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ProviderSummaryModel[]), Description = "Successfully retrieved available provider types")]
    public async Task<IActionResult> GetProviderTypes(CancellationToken cancellationToken)
    {
        var providers = await _mediator.Send(new GetProvidersRequest(), cancellationToken);
        return Ok(providers);
    }

    /// <summary>
    /// The provider id is passed through as a raw route string, so matching it to a known provider
    /// type is left to the handler.
    /// </summary>
    [HttpGet]
    [Route("providers/{providerId}/template")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ProviderTemplateModel), Description = "Successfully retrieved configuration for provider")]
    public async Task<IActionResult> GetProviderTypeConfiguration(string providerId, CancellationToken cancellationToken)
    {
        var provider = await _mediator.Send(new GetProviderTemplateRequest(providerId), cancellationToken);
        return Ok(provider);
    }

    /// <summary>
    /// Both route strings go into a single request, so a capability id is only resolved together
    /// with the provider id it sits under.
    /// </summary>
    [HttpGet]
    [Route("providers/{providerId}/capabilities/{capabilityId}/template")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ProviderCapabilityTemplateResponse), Description = "Successfully got capability template")]
    public async Task<IActionResult> GetProviderTypeCapabilityConfiguration(string providerId, string capabilityId, CancellationToken cancellationToken)
    {
        var provider = await _mediator.Send(new GetProviderCapabilityTemplateRequest(providerId, capabilityId), cancellationToken);
        return Ok(provider);
    }

    [HttpGet]
    [Route("providers/{providerId}/capabilities")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ProviderCapabilitiesResponse), Description = "Successfully got capabilities")]
    public async Task<IActionResult> GetProviderTypeCapabilities(string providerId, CancellationToken cancellationToken)
    {
        var provider = await _mediator.Send(new GetProviderCapabilitiesRequest(providerId), cancellationToken);
        return Ok(provider);
    }

    /// <summary>
    /// Paging values come from the query string; an omitted skip or take binds to 0 and an omitted
    /// sort stays null, all copied into the request as given. Example: ?skip=20&amp;take=10 builds
    /// a request with Skip 20, Take 10 and Sort null.
    /// </summary>
    [HttpGet]
    [Route("transactions")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GetTransactionsResponse), Description = "Successfully listed transactions")]
    public async Task<IActionResult> GetTransactions([FromQuery] int skip, [FromQuery] int take, [FromQuery] string sort = null)
    {
        var transactions = await _mediator.Send(new GetTransactionsRequest() { Skip = skip, Take = take, Sort = sort });
        return Ok(transactions);
    }

    /// <summary>
    /// Transactions are addressed by Guid like instances; the handler's detail object is returned
    /// with 200.
    /// </summary>
    [HttpGet]
    [Route("transactions/{transactionId}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TransactionDetail), Description = "Successfully retrieved transaction details")]
    public async Task<IActionResult> GetTransaction(Guid transactionId, CancellationToken cancellationToken)
    {
        var transaction = await _mediator.Send(new GetTransactionRequest(transactionId), cancellationToken);
        return Ok(transaction);
    }
}
