using PriraTor.WebApps.Administration.API.Models.Apps.Forms;
using PriraTor.WebApps.Administration.API.Requests.Apps.Forms;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps;

/// <summary>
/// Controller for managing App Forms
/// </summary>
[Microsoft.AspNetCore.Mvc.Route("api/administration/apps/forms")]
[Authorize(Policy = "administrator")]
[NorvetraPermission("apppages", "apppages.pages", PermissionAccessLevel.Read)]
public class AdministrationAppsFormsController : Controller
{
    /// <summary>
    /// Every endpoint hands its work to a MediatR request. This controller holds no state or logic
    /// of its own beyond choosing which request to send.
    /// </summary>
    private readonly IMediator _mediator;

    /// <summary>
    /// Administration App Forms controller
    /// </summary>
    /// <param name="mediator"></param>
    public AdministrationAppsFormsController(IMediator mediator)
    {
        // The class-level NorvetraPermission sets read access for every action. CreatePage adds the
        // create permission on top of that.
        _mediator = mediator;
    }

    /// <summary>
    /// Get the form details for a page.
    /// </summary>
    /// <param name="id">Page ID</param>
    /// <param name="cancellationToken">cancellation token</param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("page/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(FormsPage), Description = "Successfully retrieved page configuration")]
    public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken)
    {
        // The id is passed as-is. Whatever happens for an unknown or empty id is decided by the
        // GetFormsPage handler, and Ok wraps whatever it returns, null included.
        var getPage =
            await _mediator.Send<FormsPage>(
                new GetFormsPage(id), cancellationToken);

        return Ok(getPage);
    }

    /// <summary>
    /// Update the form details for a page.
    /// </summary>
    /// <param name="id">Page ID</param>
    /// <param name="page">Page id and title</param>
    /// <param name="cancellationToken">cancellation token</param>
    /// <returns>Ok</returns>
    [HttpPut]
    [Route("page/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(FormsPage), Description = "Successfully updated page configuration")]
    public async Task<IActionResult> UpdatePage(string id, [FromBody]FormsPage page, CancellationToken cancellationToken)
    {
        // The update is sent and awaited before the read-back, so the response shows the stored
        // state after the change rather than what the client sent.
        await _mediator.Send(
            new UpdateFormsPage.Request(id, page), cancellationToken);

        // The read-back looks the page up by the body's Id, not the route id, so the page returned
        // is the one the body names.
        var getPage =
            await _mediator.Send<FormsPage>(
                new GetFormsPage(page.Id), cancellationToken);
        
        return Ok(getPage);
    }

    /// <summary>
    /// Create a new page in the form builder
    /// </summary>
    /// <param name="page">The page to create</param>
    /// <param name="cancellationToken">cancellation token</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page")]
    [NorvetraPermission("apppages", "apppages.pages.create")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(FormsPage), Description = "Successfully created page with configuration")]
    public async Task<IActionResult> CreatePage([FromBody] FormsPage page, CancellationToken cancellationToken)
    {
        // The return value of the create is ignored. Any failure has to surface as an exception
        // from the handler to stop the read-back below.
        await _mediator.Send(new CreateFormsPage.Request(page), cancellationToken);

        // The page is fetched by the Id that arrived in the body, so the client has to supply that
        // Id before creating. The create request's own result is not used here.
        var getPage =
            await _mediator.Send<FormsPage>(
                new GetFormsPage(page.Id), cancellationToken);

        return Ok(getPage);
    }

    /// <summary>
    /// Update the success message for a form builder page
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="content">The updated content</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page/{pageId}/messages/success")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SetSuccessMessageContentResponse), Description = "Create success message content")]
    public async Task<IActionResult> SetSuccessMessage(string pageId, [FromBody] string content)
    {
        // No cancellation token is passed here or in the other message, notification and
        // share-link calls. A client that disconnects does not cancel the handler.
        var result = await _mediator.Send(new SetSuccessMessageContentRequest(pageId, content));
        return Ok(result);
    }

    /// <summary>
    /// Get the success message page content
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("page/{pageId}/messages/success")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetSuccessMessageContentResponse), Description = "Get success message content")]
    public async Task<IActionResult> GetSuccessMessageContent(string pageId)
    {
        // The response type is whatever the handler returns. Ok serializes it unchanged.
        var result = await _mediator.Send(new GetSuccessMessageContentRequest(pageId));
        return Ok(result);
    }

    /// <summary>
    /// Update the save message for a form builder page
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="content">The updated content</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page/{pageId}/messages/save")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SetSaveMessageContentResponse), Description = "Create save message content")]
    public async Task<IActionResult> SetSaveMessage(string pageId, [FromBody] string content)
    {
        // The body has to be a JSON string, the same as for the success message.
        var result = await _mediator.Send(new SetSaveMessageContentRequest(pageId, content));
        return Ok(result);
    }

    /// <summary>
    /// Get the save message page content
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("page/{pageId}/messages/save")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetSaveMessageContentResponse), Description = "Get save message content")]
    public async Task<IActionResult> GetSaveMessageContent(string pageId)
    {
        var result = await _mediator.Send(new GetSaveMessageContentRequest(pageId));
        return Ok(result);
    }

    /// <summary>
    /// Update the token error message for a form builder page
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="content">The updated content</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page/{pageId}/messages/tokenerror")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SetTokenErrorMessageContentResponse), Description = "Create token error message content")]
    public async Task<IActionResult> SetTokenErrorMessage(string pageId, [FromBody] string content)
    {
        // The body has to be a JSON string, the same as for the other message setters.
        var result = await _mediator.Send(new SetTokenErrorMessageContentRequest(pageId, content));
        return Ok(result);
    }

    /// <summary>
    /// Get the token error message page content
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("page/{pageId}/messages/tokenerror")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetTokenErrorMessageContentResponse), Description = "Get token error message content")]
    public async Task<IActionResult> GetTokenErrorMessageContent(string pageId)
    {
        var result = await _mediator.Send(new GetTokenErrorMessageContentRequest(pageId));
        return Ok(result);
    }

    /// <summary>
    /// get a specified page Notification Html
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <returns></returns>
    [HttpGet]
    [Route("page/{pageId}/notifications/html")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetNotificationHtmlContentResponse), Description = "Get save message content")]
    public async Task<IActionResult> getNotificationHtml(string pageId)
    {
        // Returns the page's notification HTML inside the handler's response object, not as raw
        // HTML.
        var result = await _mediator.Send(new GetNotificationHtmlContentRequest(pageId));
        return Ok(result);
    }

    /// <summary>
    /// Update the notification HTML for a form builder page
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="content">The updated content</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page/{pageId}/notifications/html")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SetNotificationHtmlContentResponse), Description = "Create save message content")]
    public async Task<IActionResult> setNotificationHtml(string pageId, [FromBody] string content)
    {
        // The content is a bare string read with [FromBody]. With the JSON input formatter it must
        // be sent as a quoted JSON string, not as raw HTML.
        var result = await _mediator.Send(new SetNotificationHtmlContentRequest(pageId, content));

        return Ok(result);
    }
    
    /// <summary>
    /// Update the share header message for a form builder page
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="shareLinkId">The ID of the share link</param>
    /// <param name="content">The updated content</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page/{pageId}/shares/{shareLinkId}/setShareHeaderMessage")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SetShareHeaderContentResponse), Description = "Create success message content")]
    public async Task<IActionResult> SetShareHeaderMessage(string pageId, string shareLinkId, [FromBody] string content)
    {
        // The page id, the share link id and the content all go into one request, so the header is
        // stored per share link within the page.
        var result = await _mediator.Send(new SetShareHeaderContentRequest(pageId, shareLinkId, content));
        return Ok(result);
    }
    
    /// <summary>
    /// Get the header content for the specified share link
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="shareLinkId">The ID of the share link</param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("page/{pageId}/shares/{shareLinkId}/header")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetShareLinkHeaderContentResponse), Description = "Get the header of a share link")]
    public async Task<IActionResult> GetShareLinkHeader(string pageId, string shareLinkId)
    {
        // Reads the header for one share link of one page. Both ids come from the route.
        var result = await _mediator.Send(new GetShareLinkHeaderContentRequest(pageId, shareLinkId));
        return Ok(result);
    }
    
    /// <summary>
    /// Update the share footer message for a form builder page
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="shareLinkId">The ID of the share link</param>
    /// <param name="content">The updated content</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("page/{pageId}/shares/{shareLinkId}/setShareFooterMessage")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SetShareFooterContentResponse), Description = "Create success message content")]
    public async Task<IActionResult> SetShareFooterMessage(string pageId, string shareLinkId, [FromBody] string content)
    {
        // This pairs with the footer GET route, but the route for setting it differs from the
        // route for reading it.
        var result = await _mediator.Send(new SetShareFooterContentRequest(pageId, shareLinkId, content));
        return Ok(result);
    }
    
    /// <summary>
    /// Get the footer content for the specified share link
    /// </summary>
    /// <param name="pageId">The ID of the page</param>
    /// <param name="shareLinkId">The ID of the share link</param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("page/{pageId}/shares/{shareLinkId}/footer")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetShareLinkFooterContentResponse), Description = "Get the footer of a share link")]
    public async Task<IActionResult> GetShareLinkFooter(string pageId, string shareLinkId)
    {
        // Reads the footer for one share link of one page. Both ids come from the route.
        var result = await _mediator.Send(new GetShareLinkFooterContentRequest(pageId, shareLinkId));
        return Ok(result);
    }

    /// <summary>
    /// Checks whether a share link alias is unique to the tenant
    /// </summary>
    /// <param name="alias">Alias being checked</param>
    /// <param name="shareLinkId">The ID of the ShareLink, if it has already been created</param>
    /// <returns>Ok</returns>
    [HttpPost]
    [Route("shares/{alias}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Check for unique sharelink alias")]
    public async Task<IActionResult> ValidateUniqueShareLink(string alias, Guid? shareLinkId)
    {
        // A shareLinkId that is absent from the query binds as null, which is the case for a link
        // that has not been created yet. The alias comes from the route, so it has to be a single
        // path segment.
        var result = await _mediator.Send(new CheckSharelinkUniqueRequest(alias, shareLinkId));
        return Ok(result);
    }

}
