/*
 * Serves the administrator-only general settings API under api/administration/general: general
 * settings, logo and icon, global CSS, global resources, global placeholders, and the search index
 * rebuild and status. Each action turns its bound input into one request object and sends it
 * through the injected MediatR mediator. It then answers 200 OK with the handler's result or an
 * empty body, so this controller does no checking of its own. It keeps no state beyond the
 * mediator, and no action needs another to have run first.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.API.Requests.Css;
using PriraTor.WebApps.Administration.API.Requests.General;
using PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders;
using PriraTor.WebApps.Administration.API.Requests.Management.SearchService;
using PriraTor.WebApps.Administration.API.Requests.Resources;
using static PriraTor.WebApps.Search.SearchService;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// The administrator policy and NorvetraPermission tag here apply to every action below; each
/// action's Route is appended to this prefix, and an empty Route maps to the prefix itself.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/general")]
[NorvetraPermission("general", "general")]
public class AdministrationGeneralController : Controller
{
    /// <summary>
    /// The only dependency; every action sends exactly one request through it.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationGeneralController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Gets general settings
    /// </summary>
    [HttpGet]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GeneralAdminSettings), Description = "Successfully listed settings")]
    public async Task<IActionResult> GetGeneralSettings(CancellationToken cancellationToken = default)
    {
        // Under MVC binding the token is the request-abort token, so a dropped connection can
        // cancel the handler; the default only matters for direct calls.
        var settings = await _mediator.Send(new GetGeneralSettingsRequest(), cancellationToken);

        return Ok(settings);
    }

    /// <summary>
    /// Saves the general settings
    /// </summary>
    [HttpPost]
    [Route("administrator")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GeneralAdminSettings),
        Description = "Administrator settings saved")]
    public async Task<IActionResult> SetGeneralSettings([FromBody] GeneralAdminSettings settings,
        CancellationToken cancellationToken)
    {
        // Posts go to the administrator sub-path, not the bare prefix the GET uses; the JSON body
        // is bound to the settings model and whatever the handler returns is echoed back.
        var saveResult = await _mediator.Send(new SetGeneralSettingsRequest(settings), cancellationToken);

        return Ok(saveResult);
    }

    [HttpPost]
    [Route("logo")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Logo uploaded")]
    public async Task<IActionResult> UploadLogo(IFormCollection formCollection, CancellationToken cancellationToken)
    {
        // Only the form's files are taken; other form fields are dropped here, and zero, one or
        // several files reach the handler as one collection.
        var saveResult = await _mediator.Send(new UploadLogoRequest(formCollection.Files),
            cancellationToken);

        return Ok(saveResult);
    }
    
    [HttpDelete]
    [Route("logo")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Logo deleted")]
    public async Task<IActionResult> RemoveLogo(CancellationToken cancellationToken)
    {
        // Shares the logo route with the upload; the HTTP verb alone picks removal.
        var saveResult = await _mediator.Send(new RemoveLogoRequest(),
            cancellationToken);

        return Ok(saveResult);
    }
    
    [HttpPost]
    [Route("icon")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Icon uploaded")]
    public async Task<IActionResult> UploadIcon(IFormFile file, CancellationToken cancellationToken)
    {
        // Unlike the logo upload this binds a single IFormFile by parameter name, so the multipart
        // field must be called file.
        var saveResult = await _mediator.Send(new UploadIconRequest(file),
            cancellationToken);

        return Ok(saveResult);
    }
    
    [HttpDelete]
    [Route("icon")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Icon deleted")]
    public async Task<IActionResult> RemoveIcon(CancellationToken cancellationToken)
    {
        // The icon route serves upload, removal and the custom-icon check; POST, DELETE and GET
        // choose between them.
        var saveResult = await _mediator.Send(new RemoveIconRequest(),
            cancellationToken);

        return Ok(saveResult);
    }
    
    /// <summary>
    /// Gets whether or not there is a custom icon set
    /// </summary>
    [HttpGet]
    [Route("icon")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Returns whether there is a custom icon set")]
    public async Task<IActionResult> HasCustomIcon(CancellationToken cancellationToken)
    {
        // Read-only query on the icon route; the variable name aside, the handler's boolean goes
        // straight to the client.
        var saveResult = await _mediator.Send(new HasCustomIconRequest(), cancellationToken);

        return Ok(saveResult);
    }

    /// <summary>
    /// Gets the general css
    /// </summary>
    [HttpGet]
    [Route("globalCss")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Gets the global css value")]
    public async Task<IActionResult> GetGlobalCss(CancellationToken cancellationToken = default)
    {
        var globalCss = await _mediator.Send(new GetGlobalCssRequest(), cancellationToken);

        return Ok(globalCss);
    }

    /// <summary>
    /// Updates the general css
    /// </summary>
    [HttpPost]
    [Route("globalCss")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Sets the global css")]
    public async Task<IActionResult> SetGlobalCss([FromBody] string globalCss, CancellationToken cancellationToken)
    {
        // With the standard JSON input formatter a FromBody string must be sent as a quoted JSON
        // string literal, not as raw CSS text.
        var saveResult = await _mediator.Send(new SetGlobalCssRequest(globalCss), cancellationToken);

        return Ok(saveResult);
    }

    /// <summary>
    /// Upload a Global Resource
    /// </summary>
    [HttpPost]
    [Route("globalResource")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Resource uploaded")]
    public async Task<IActionResult> UploadGlobalResource(IFormCollection formCollection, CancellationToken cancellationToken)
    {
        // As with the logo, only the form's files are passed on, so several resources in one post
        // reach the handler together.
        var saveRequest = new CreateGlobalResourceRequest(formCollection.Files);
        
        var saveResult = await _mediator.Send(saveRequest, cancellationToken);

        return Ok(saveResult);
    }
    
    /// <summary>
    /// Retrieves Global Resources
    /// </summary>
    [HttpGet]
    [Route("globalResource")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(Models.Resources.ResourceModel[]), Description = "Gets list of global resources")]
    public async Task<IActionResult> GetGlobalResources(CancellationToken cancellationToken)
    {
        var globalResources = await _mediator.Send(new GetGlobalResourcesRequest(), cancellationToken);

        return Ok(globalResources);
    }
    
    /// <summary>
    /// Deletes a Global Resource
    /// </summary>
    [HttpDelete]
    [Route("globalResource")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Resource deleted")]
    public async Task<IActionResult> DeleteGlobalResources(string fileName, CancellationToken cancellationToken)
    {
        // fileName has no source attribute, so as a simple type it binds from the query string; if
        // absent it reaches the handler as null.
        var saveRequest = new DeleteGlobalResourceRequest(fileName);
        
        var saveResult = await _mediator.Send(saveRequest, cancellationToken);

        return Ok(saveResult);
    }
    
    /// <summary>
    /// Add or Update a global placeholder
    /// </summary>
    [HttpPost]
    [Route("globalPlaceholder")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(Guid), Description = "Add or Update a global placeholder")]
    public async Task<IActionResult> AddUpdateGlobalPlaceholder([FromBody] Models.GlobalPlaceholders.GlobalPlaceholderModel model, CancellationToken cancellationToken)
    {
        // One endpoint both creates and updates; which one happens is decided by the handler, and
        // its Guid result is returned.
        var request = new CreateUpdateGlobalPlaceholderRequest(model);
        
        var result = await _mediator.Send(request, cancellationToken);

        return Ok(result);
    }
    
    /// <summary>
    /// Retrieves Global Placeholders
    /// </summary>
    [HttpGet]
    [Route("globalPlaceholder")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(Models.GlobalPlaceholders.GlobalPlaceholderModel[]), Description = "Gets list of global placeholders")]
    public async Task<IActionResult> GetGlobalPlaceholders(CancellationToken cancellationToken)
    {
        var globalPlaceholders = await _mediator.Send(new GetGlobalPlaceholdersRequest(), cancellationToken);

        return Ok(globalPlaceholders);
    }
    
    /// <summary>
    /// Deletes a Global Placeholder
    /// </summary>
    [HttpDelete]
    [Route("globalPlaceholder")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Placeholder deleted")]
    public async Task<IActionResult> DeleteGlobalPlaceholder(Guid id, CancellationToken cancellationToken)
    {
        // id binds from the query string; a missing or unparsable value leaves it as Guid.Empty,
        // since model-state errors are not checked before sending.
        var request = new DeleteGlobalPlaceholderRequest(id);
        
        // Any handler result is discarded and the client gets an empty 200.
        await _mediator.Send(request, cancellationToken);

        return Ok();
    }
    
    /// <summary>
    /// Triggers a Search Service index rebuild
    /// </summary>
    [HttpPost]
    [Route("search/rebuild")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Start rebuild on index")]
    public async Task<IActionResult> TriggerSearchServiceRebuild()
    {
        // The send is awaited and takes no cancellation token. The response returns 200 once the
        // start request has been handled, so clients should poll search/info for progress.
        await _mediator.Send(new StartRebuildRequest());

        return Ok();
    }
    
    /// <summary>
    /// Gets the status of the Search Service
    /// </summary>
    [HttpGet]
    [Route("search/info")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SearchServiceStatus), Description = "Get the status of the Search Service")]
    public async Task<IActionResult> GetSearchServiceStatus()
    {
        // No cancellation token is passed, so the status query runs to completion even if the
        // client disconnects.
        var status = await _mediator.Send(new GetSearchServiceStatusRequest());

        return Ok(status);
    }
}
