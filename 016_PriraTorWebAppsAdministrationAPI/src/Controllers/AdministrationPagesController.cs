/*
 * Exposes the administration HTTP endpoints for app pages, their modules, default settings and
 * groups, all under api/administration. Each action builds or forwards a MediatR request, awaits
 * its handler with the request's cancellation token, and wraps the result in an HTTP response, so
 * the work beyond routing, binding and permission checks happens in the handlers. The mediator is
 * the only state the controller keeps, and no action relies on another having run first. Several
 * routes are shared between a read and a write action, told apart only by HTTP verb.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Requests.General;
using PriraTor.WebApps.Administration.API.Requests.Pages;
using PriraTor.WebApps.Domain;
using JetBrains.Annotations;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Every action needs the "administrator" policy first; the NorvetraPermission attribute on each action
/// then narrows access to one permission key and user right.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration")]
[UsedImplicitly]
public class AdministrationPagesController : Controller
{
    /// <summary>
    /// Set once by the constructor and used by every action.
    /// </summary>
    private readonly IMediator _mediator;

    /// <summary>
    /// Resolved by dependency injection; the mediator dispatches each request object to the handler
    /// registered for its type.
    /// </summary>
    public AdministrationPagesController(IMediator mediator, ILogger<AdministrationPagesController> logger)
    {
        _mediator = mediator;
    }

    #region App Pages

    [HttpGet]
    [Route("pages")]
    [NorvetraPermission("apppages", "apppages.pages", NorvetraUserRight.ViewItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<AppPageModel>), Description = "Successfully listed pages")]
    public async Task<IActionResult> GetAppPages(CancellationToken cancellationToken = default)
    {
        // Sends a parameterless request and returns the handler's result as the 200 body, declared
        // to Swagger as a list of page models.
        var payload = await _mediator.Send(new GetAppPagesRequest(), cancellationToken);
        return Ok(payload);
    }

    /// <summary>
    /// Shares the pages route with GetAppPages; the POST verb selects this export action, which
    /// reads the page ids from the body.
    /// </summary>
    [HttpPost]
    [Route("pages")]
    [NorvetraPermission("apppages", "apppages.pages", NorvetraUserRight.ViewItem)]
    public async Task<IActionResult> ExportAppPages([FromBody] List<string> pageIds, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new ExportPagesRequest(pageIds), cancellationToken);
        // Returns the handler's payload as a text/plain file download named by the handler's
        // response, not as a JSON body.
        return File(response.Payload, "text/plain", response.Name);
    }

    [HttpGet]
    [Route("modules")]
    [NorvetraPermission("apppages", "apppages.pages", NorvetraUserRight.ViewItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<Module>), Description = "Successfully listed App Page modules")]
    public async Task<IActionResult> GetAppPageModules(CancellationToken cancellationToken = default)
    {
        // Listing modules asks for the same view right on apppages.pages as listing pages.
        var payload = await _mediator.Send(new GetModules(), cancellationToken);
        return Ok(payload);
    }

    [HttpGet]
    [Route("defaultSettings")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAppPageDefaultSettingsModel), Description = "Successfully listed App Page default settings")]
    [NorvetraPermission("apppages", "apppages.defaults", NorvetraUserRight.EditItem)]
    public async Task<IActionResult> GetAppPageDefaultSettings(CancellationToken cancellationToken = default)
    {
        // Reading the defaults asks for the same EditItem right on apppages.defaults as writing
        // them.
        var payload = await _mediator.Send(new GetAppPageDefaultSettingsRequest(), cancellationToken);
        return Ok(payload);
    }

    [HttpPost]
    [Route("defaultSettings")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAppPageDefaultSettingsModel), Description = "Successfully updated default settings for appPages")]
    [NorvetraPermission("apppages", "apppages.defaults", NorvetraUserRight.EditItem)]
    public async Task<IActionResult> SetAppPageDefaultSettings([FromBody] AdminAppPageDefaultSettingsModel config, CancellationToken cancellationToken = default)
    {
        // The whole settings model from the body is passed on, and whatever the handler returns is
        // sent back as the response body.
        var payload = await _mediator.Send(new SetAppPageDefaultSettingsRequest(config), cancellationToken);
        return Ok(payload);
    }

    [HttpGet]
    [Route("pageGroups")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAppPageGroupsModel), Description = "Successfully listed App Page modules")]
    [NorvetraPermission("apppages", "apppages.groups", NorvetraUserRight.EditItem)]
    
    public async Task<IActionResult> GetAppPageGroups(CancellationToken cancellationToken = default)
    {
        // Reading groups, like writing them, needs EditItem on apppages.groups.
        var payload = await _mediator.Send(new GetAppPageGroupsRequest(), cancellationToken);
        return Ok(payload);
    }

    [HttpPost]
    [Route("pageGroups")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAppPageGroupsModel), Description = "Successfully listed App Page modules")]
    [NorvetraPermission("apppages", "apppages.groups", NorvetraUserRight.EditItem)]
    public async Task<IActionResult> SetAppPageGroups([FromBody] AdminAppPageGroupsModel config, CancellationToken cancellationToken = default)
    {
        // The posted groups model goes to the handler as a whole, and the handler's result is
        // returned unchanged.
        var payload = await _mediator.Send(new SetAppPageGroupsRequest(config), cancellationToken);
        return Ok(payload);
    }

    [HttpPut]
    [Route("pages/order")]
    [NorvetraPermission("apppages", "apppages.pages", NorvetraUserRight.ViewItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<AppPageModel>), Description = "Reorder App Pages")]
    public async Task<IActionResult> ReorderPages([FromBody] List<AppPageModel> pages, CancellationToken cancellationToken = default)
    {
        // The full page models in the body are passed as the new order, and the handler's result
        // is returned as is.
        var response = await _mediator.Send(new SetPagesOrderRequest(pages), cancellationToken);
        return Ok(response);
    }

    [HttpPost]
    [Route("pages/enable")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<AppPageModel>), Description = "Enable or Disable App Pages")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(IList<DomainError>))]
    [NorvetraPermission("apppages", "apppages.pages", NorvetraUserRight.ViewItem)]
    public async Task<IActionResult> EnableDisablePages([FromBody] EnableDisablePagesRequest request, CancellationToken cancellationToken = default)
    {
        // The body is itself the MediatR request here, so no wrapper request is built.
        var response = await _mediator.Send(request, cancellationToken);

        // ToActionResult turns the handler's response into the HTTP result; the Swagger attributes
        // declare a page list on 200 and a list of DomainError on 400.
        return response.ToActionResult();
    }

    [HttpDelete]
    [Route("pages/delete")]
    [NorvetraPermission("apppages", "apppages.pages.delete", NorvetraUserRight.ViewItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Deleted pages")]
    public async Task<IActionResult> DeletePages([FromBody] string[] pageIds, CancellationToken cancellationToken = default)
    {
        // Page ids come from the DELETE request's body; the handler's boolean is always sent as a
        // 200 body rather than mapped to an error status.
        var success = await _mediator.Send(new DeletePagesRequest(pageIds), cancellationToken);
        return Ok(success);
    }

    [HttpPost]
    [Route("pages/{pageId}/clone")]
    [NorvetraPermission("apppages", "apppages.pages.create", NorvetraUserRight.ViewItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AppPageModel), Description = "Cloned page")]
    public async Task<IActionResult> ClonePage(string pageId, CancellationToken cancellationToken = default)
    {
        // pageId is bound from the route segment, so POST api/administration/pages/abc/clone sends
        // a ClonePageRequest for "abc".
        var response = await _mediator.Send(new ClonePageRequest(pageId), cancellationToken);
        return Ok(response);
    }

    [HttpPost]
    [Route("pages/clone")]
    [NorvetraPermission("apppages", "apppages.pages.create", NorvetraUserRight.ViewItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<AppPageModel>), Description = "Cloned pages")]
    public async Task<IActionResult> ClonePages([FromBody] string[] pageIds, CancellationToken cancellationToken = default)
    {
        // Batch form of ClonePage that takes the ids from the body and checks the same create key.
        var response = await _mediator.Send(new ClonePagesRequest(pageIds), cancellationToken);
        return Ok(response);
    }

    /// <summary>
    /// pageIds come from the body, while group has no source attribute, so model binding looks it
    /// up in other request values such as the query string.
    /// </summary>
    [HttpPost]
    [Route("pages/group")]
    [NorvetraPermission("apppages", "apppages.groups", NorvetraUserRight.EditItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Pages have been assigned")]
    public async Task<IActionResult> AssignPagesToGroup([FromBody] string[] pageIds, string group,
        CancellationToken cancellationToken = default)
    {
        // Any result from the handler is discarded, and an empty 200 is returned once it
        // completes.
        await _mediator.Send(new AssignPagesToGroupRequest(pageIds, group), cancellationToken);
        return Ok();
    }
    #endregion
}
