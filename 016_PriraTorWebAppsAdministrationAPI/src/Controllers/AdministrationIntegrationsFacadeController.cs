using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using IntegrationInstance = PriraTor.WebApps.Administration.API.Models.Integrations.Facade.IntegrationInstance;
using PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// The policy and permission attributes on the class apply to every action below, so none of the
/// endpoints has its own authorization attribute. A new action added here inherits both
/// requirements.
/// </summary>
[Authorize("Administrator")]
[Route("api/administration/integrationsFacade")]
[NorvetraPermission("integrations", "integrations")]
public class AdministrationIntegrationsFacadeController : ControllerBase
{
    /// <summary>
    /// All work is delegated to MediatR handlers. The controller keeps no state of its own beyond
    /// this reference.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationIntegrationsFacadeController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Returns a collection of any valid integration instances that are
    /// compatible with the provided filter parameters
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    [HttpPost("instances")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IReadOnlyList<IntegrationInstance>),
        Description = "Successfully retrieved integration instances")]
    public async Task<IActionResult> GetInstances([FromBody] IntegrationInstancesFilter request)
    {
        // The filter comes only from the request body, and request is dereferenced without a
        // check, so the body must bind to a non-null object. Only SupportsActionTypes is copied
        // into the query.
        var result = await _mediator.Send(new GetCombinedIntegrationsQuery()
        {
            SupportsActionTypes = request.SupportsActionTypes
        });
        // With the default output formatters, Ok(null) is written as 204 No Content rather than
        // 200, so a null result from the handler changes the status code. The same holds for every
        // Ok(result) in this controller.
        return Ok(result);
    }

    /// <summary>
    /// Returns the upload action, with or without Id, template for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/upload/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IntegrationUploadTemplate),
        Description = "Successfully retrieved upload action template, with optional action")]
    public async Task<IActionResult> GetUploadTemplate(Guid instanceId, string? actionId = null, CancellationToken cancellationToken = default)
    {
        // A null actionId is passed through as null, which asks for the template without a
        // specific action, as the summary describes.
        var result = await _mediator.Send(new GetIntegrationUploadTemplate(instanceId, actionId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Returns the upload action, with or without Id, template for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <returns></returns>
    [HttpPost("instances/{instanceId}/upload/custom/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetCustomUploadFieldsResponse),
        Description = "Successfully retrieved upload action template, with optional action")]
    public async Task<IActionResult> GetUploadCustomTemplate(Guid instanceId, string actionId,
        [FromBody] GetCustomUploadFieldsRequest body, CancellationToken cancellationToken = default)
    {
        // body.Settings must be non-null, because Select throws on a null source. ToArray builds
        // the Setting list before the query is sent, so the handler gets a fixed array rather than
        // a deferred projection over the request body.
        var result = await _mediator.Send(new GetIntegrationUploadCustomTemplate()
        {
            InstanceId = instanceId,
            ActionId = actionId,
            Fields = body.Fields,
            Settings =
                body.Settings
                    .Select(x => new Setting
                    {
                        Id = x.Id,
                        Value = x.Value
                    })
                    .ToArray(),
            ViewPath = body.ViewPath
        }, cancellationToken);
        return Ok(result);
    }
    
    /// <summary>
    /// Passes values through to browse action
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <param name="body"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpPost("instances/{instanceId}/upload/browseFieldValue")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(BrowseUploadFieldValueResponse),
        Description = "Returns list of items to display in modal for browsable upload field")]
    public async Task<IActionResult> BrowseUploadFieldValue(Guid instanceId, string actionId,
        [FromBody] BrowseUploadFieldValueRequest body, CancellationToken cancellationToken = default)
    {
        // This follows the same mapping as the custom template endpoint, and body.Settings must be
        // non-null here too. It also forwards TargetFieldName and PageDescriptor, which pick the
        // field being browsed and the page of values to return.
        var result = await _mediator.Send(new BrowseIntegrationUploadFieldValue()
        {
            InstanceId = instanceId,
            ActionId = actionId,
            Fields = body.Fields,
            Settings =
                body.Settings
                    .Select(x => new Setting
                    {
                        Id = x.Id,
                        Value = x.Value
                    })
                    .ToArray(),
            ViewPath = body.ViewPath,
            TargetFieldName = body.TargetFieldName,
            PageDescriptor = body.PageDescriptor
        }, cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Returns the search action, with or without Id, template for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/search/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IntegrationSearchTemplate),
        Description = "Successfully retrieved upload template, with optional action")]
    public async Task<IActionResult> GetSearchTemplate(Guid instanceId, string? actionId = null, CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetIntegrationSearchTemplateQuery(instanceId, actionId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Returns the browse action template for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/browse/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IntegrationBrowseTemplate),
        Description = "Successfully retrieved browse action template")]
    public async Task<IActionResult> GetBrowseTemplate(Guid instanceId, string actionId, CancellationToken cancellationToken = default)
    {
        // actionId has no default here, unlike the upload, search and lookup template endpoints. A
        // browse template is always requested for a named action.
        var result = await _mediator.Send(new GetIntegrationBrowseTemplateQuery(instanceId, actionId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Returns the lookup action, with or without Id, template for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/lookup/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IntegrationLookupTemplate),
        Description = "Successfully retrieved upload action template")]
    public async Task<IActionResult> GetLookupTemplate(Guid instanceId, string? actionId = null, CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetIntegrationLookupTemplateQuery(instanceId, actionId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Returns a list of available action templates for a given integration instance
    /// </summary>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/lookup/actions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionInfo[]),
        Description = "Successfully listed lookup action template")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Instance could not be found")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(void), Description = "Integration does not support lookups")]
    public async Task<IActionResult> GetLookupActions(Guid instanceId)
    {
        // This method only ever returns Ok. The 404 and 400 responses documented above are not
        // produced in this method.
        var result = await _mediator.Send(new GetIntegrationLookupActionsQuery(instanceId));
        return Ok(result);
    }

    /// <summary>
    /// Returns a list of available action templates for a given integration instance
    /// </summary>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/search/actions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionInfo[]),
        Description = "Successfully listed upload action template")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Instance could not be found")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(void), Description = "Integration does not support searching")]
    public async Task<IActionResult> GetSearchActions(Guid instanceId)
    {
        // This method only ever returns Ok. The documented 404 and 400 responses are not produced
        // here.
        var result = await _mediator.Send(new GetIntegrationSearchActionsQuery(instanceId));
        return Ok(result);
    }

    /// <summary>
    /// Returns a list of available action templates for a given integration instance
    /// </summary>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/upload/actions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionInfo[]),
        Description = "Successfully listed upload action template")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Instance could not be found")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(void), Description = "Integration does not support uploading")]
    public async Task<IActionResult> GetUploadActions(Guid instanceId)
    {
        // This method only ever returns Ok. The documented 404 and 400 responses are not produced
        // here.
        var result = await _mediator.Send(new GetIntegrationUploadActionsQuery(instanceId));
        return Ok(result);
    }

    /// <summary>
    /// This lists the browse actions for an instance. Each id returned is what GetBrowseTemplate
    /// expects as its actionId.
    /// </summary>
    [HttpGet("instances/{instanceId}/browse/actions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionInfo[]),
        Description = "Successfully listed upload action template")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Instance could not be found")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(void), Description = "Integration does not support browsing")]
    public async Task<IActionResult> GetBrowseActions(Guid instanceId)
    {
        // This method only ever returns Ok. The documented 404 and 400 responses are not produced
        // here.
        var result = await _mediator.Send(new GetIntegrationBrowseActionsQuery(instanceId));
        return Ok(result);
    }

    /// <summary>
    /// Returns a list of connector action templates for a given instance.
    /// </summary>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/validation/actions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionInfo[]),
        Description = "Successfully listed validation action template")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Instance could not be found")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(void), Description = "Integration does not support validation")]
    public async Task<IActionResult> GetValidationActions(Guid instanceId)
    {
        // Unlike the template queries, this query takes its instance id through an initializer
        // rather than a constructor.
        var result = await _mediator.Send(new GetIntegrationValidationActionsQuery()
        {
            InstanceId = instanceId
        });
        
        return Ok(result);
    }
    
    /// <summary>
    /// Returns the validation template, with action Id, for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/validation/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IntegrationValidationTemplate),
        Description = "Successfully retrieved validation action template")]
    public async Task<IActionResult> GetValidationTemplate(Guid instanceId, string actionId, CancellationToken cancellationToken = default)
    {
        // Both instanceId and actionId are required to name the validation template. No
        // cancellation token is optional here beyond the default.
        var result =
            await _mediator.Send(new GetIntegrationValidationTemplateQuery()
            {
                InstanceId = instanceId,
                ActionId = actionId
            }, cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Returns a list of connector action templates for a given instance.
    /// </summary>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/tableQuery/actions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionInfo[]),
        Description = "Successfully listed table query action template")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Instance could not be found")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(void), Description = "Integration does not support table query")]
    public async Task<IActionResult> GetTableQueryActions(Guid instanceId)
    {
        // The instance id alone selects the table query actions. The ids returned feed actionId on
        // the table query template endpoint.
        var result = await _mediator.Send(new GetIntegrationTableQueryActionsQuery()
        {
            InstanceId = instanceId
        });
        
        return Ok(result);
    }
    
    /// <summary>
    /// Returns the table query template, with action Id, for a given integration
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="actionId"></param>
    /// <returns></returns>
    [HttpGet("instances/{instanceId}/tableQuery/template")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IntegrationValidationTemplate),
        Description = "Successfully retrieved table query action template")]
    public async Task<IActionResult> GetTableQueryTemplate(Guid instanceId, string actionId, CancellationToken cancellationToken = default)
    {
        // The table query template is addressed by instance and action id, in the same way as the
        // validation template.
        var result =
            await _mediator.Send(new GetIntegrationTableQueryTemplateQuery()
            {
                InstanceId = instanceId,
                ActionId = actionId
            }, cancellationToken);

        return Ok(result);
    }
}
