/*
 * Exposes administrator endpoints to list forms, download the log of one form output, and retry a
 * form output. Each action builds a request from route, query or body values and sends it through
 * MediatR, which passes it to its handler. The controller keeps no state besides the injected
 * mediator and only shapes the HTTP reply.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Management.Forms;
using PriraTor.WebApps.Administration.API.Requests.Management.Forms;
using GetFormOutputLogRequest = PriraTor.WebApps.App.Forms.API.Requests.GetFormOutputLogRequest;
using RetryFormOutputRequest = PriraTor.WebApps.App.Forms.API.Requests.RetryFormOutputRequest;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Forms;

/// <summary>
/// Every action here needs the "administrator" policy; the NorvetraPermission attributes are a further
/// check on top of it.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/management/forms")]
public class AdministrationFormsController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationFormsController(IMediator mediator)
    {
        _mediator = mediator;
    }


    [HttpGet]
    [Route("")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.formsManagement",
        3
    )]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetFormManagementResponse),
        Description = "Successfully listed forms")]
    public async Task<IActionResult> GetForms([FromQuery] GetFormFilter query,
        CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetFormsRequest(query), cancellationToken);
        return Ok(result);
    }


    /// <summary>
    /// pageId is not part of this route template, so on this GET it is bound from the query string,
    /// while formId and formOutputId come from the path.
    /// </summary>
    [HttpGet]
    [Route("{formId}/{formOutputId}")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.formsManagement",
        3
    )]
    public async Task<IActionResult> GetFormOutputLog(string pageId, Guid formId, Guid formOutputId,
        CancellationToken cancellationToken)
    {
        // The using alias points GetFormOutputLogRequest at the App.Forms.API request type, so
        // this goes to that type's handler rather than to an Administration request.
        var result = await _mediator.Send(new GetFormOutputLogRequest(pageId, formId,
            formOutputId), cancellationToken);
        // The log is sent as a text/plain attachment, and the file name is built from the route's
        // formOutputId rather than from anything in the result.
        return File(result.Data, "text/plain", $"formOutput-{formOutputId}.log");
    }

    [HttpPost]
    [Route("{pageId}/{formId}/{formOutputId}/retry")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.formsManagement",
        3
    )]
    public async Task<IActionResult> RetryFormOutput(string pageId, Guid formId, Guid formOutputId,
        CancellationToken cancellationToken)
    {
        await _mediator.Send(new RetryFormOutputRequest(pageId, formId,
            formOutputId), cancellationToken);
        // Nothing from the handler is returned, so this empty 200 is reached only when Send
        // completes without throwing.
        return Ok();
    }
}
