/*
 * Lists, deletes, and creates or updates digest templates for administrators, passing each call to
 * a MediatR request and returning its result. Its marker makes it the digest node, order 3, under
 * templates, so it sorts after the HTML templates.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.API.Requests.Templates.Digest;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Templates;

[Authorize(Policy = "administrator")]
[Route("api/administration/templates/permissions")]
[NorvetraPermission("templates", "templates.digest", 3)]
public class AdministrationTemplateDigestController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationTemplateDigestController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<TemplateModel>))]
    public async Task<IActionResult> GetDigestTemplates(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetDigestTemplatesRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpDelete]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> DeleteDigestTemplate(string name, CancellationToken cancellationToken = default)
    {
        // Digest templates are addressed by name, not by id, and the boolean from the handler is
        // returned unchanged.
        var result = await _mediator.Send(new DeleteDigestTemplateRequest(name), cancellationToken);

        return Ok(result);
    }

    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> CreateUpdateDigestTemplate([FromBody] TemplateModel model, CancellationToken cancellationToken = default)
    {
        // One POST serves both create and update; the handler decides which applies.
        var result = await _mediator.Send(new CreateUpdateDigestTemplateRequest(model), cancellationToken);

        return Ok(result);
    }
}
