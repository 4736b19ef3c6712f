/*
 * Lists, deletes, and creates or updates intray templates for administrators through MediatR
 * requests, returning each handler's result as 200 OK. Its marker makes it the intray node, order
 * 4, under templates, so it sorts after the HTML and digest controllers.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.API.Requests.Templates.Intray;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Templates;

[Authorize(Policy = "administrator")]
[Route("api/administration/templates/intray")]
[NorvetraPermission("templates", "templates.intray",4 )]
public class AdministrationTemplateIntrayController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationTemplateIntrayController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<TemplateModel>))]
    public async Task<IActionResult> GetIntrayTemplates(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetIntrayTemplatesRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpDelete]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> DeleteIntrayTemplate(string name, CancellationToken cancellationToken = default)
    {
        // Intray templates are addressed by name, and the boolean from the handler is passed back
        // unchanged.
        var result = await _mediator.Send(new DeleteIntrayTemplateRequest(name), cancellationToken);

        return Ok(result);
    }

    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> CreateUpdateIntrayTemplate([FromBody] TemplateModel model, CancellationToken cancellationToken = default)
    {
        // A single POST covers both creating and updating a template; the handler chooses between
        // them.
        var result = await _mediator.Send(new CreateUpdateIntrayTemplateRequest(model), cancellationToken);

        return Ok(result);
    }
}
