/*
 * Exposes HTML template operations under the administrator policy. Each action wraps its input in
 * a MediatR request and returns the handler's result, or no body, as 200 OK. The class-level
 * NorvetraPermission puts this controller in NorvetraPermissionList as the html node, order 2,
 * under the templates feature.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Templates;

[Authorize(Policy = "administrator")]
[Route("api/administration/htmlTemplates")]
[NorvetraPermission("templates", "templates.html", 2)]
public class AdministrationHtmlTemplateController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationHtmlTemplateController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [NorvetraPermissionIgnore]
    [HttpGet]
    [SwaggerResponse(HttpStatusCode.OK, typeof(HtmlTemplateModel[]))]
    public async Task<IActionResult> GetTemplatesDropDown(CancellationToken cancellationToken)
    {
        // The base GET asks for templates with IncludeContent false; this is the only action here
        // carrying NorvetraPermissionIgnore.
        var result = await _mediator.Send(new GetHtmlTemplatesRequest {IncludeContent = false}, cancellationToken);

        return Ok(result);
    }
    
    [Route( "dropdown" )]
    [HttpGet]
    [SwaggerResponse(HttpStatusCode.OK, typeof( HtmlTemplateModel[] ) )]
    public async Task<IActionResult> GetTemplates( CancellationToken cancellationToken )
    {
        // The dropdown route sends the request with its default settings, so whether content is
        // included depends on the request type's default.
        var result = await _mediator.Send( new GetHtmlTemplatesRequest(), cancellationToken );

        return Ok( result );
    }

    [HttpDelete]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void))]
    public async Task<IActionResult> DeleteTemplate(Guid templateId, CancellationToken cancellationToken)
    {
        // templateId is bound from request values rather than the body, and 200 is returned with
        // no body once the handler finishes.
        await _mediator.Send(new DeleteHtmlTemplateRequest(templateId), cancellationToken);

        return Ok();
    }

    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void))]
    public async Task<IActionResult> CreateUpdateTemplate([FromBody] HtmlTemplateModel template, CancellationToken cancellationToken)
    {
        await _mediator.Send(new CreateUpdateHtmlTemplateRequest(template), cancellationToken);

        return Ok();
    }

    [HttpPost]
    [Route("upload")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void))]
    public async Task<IActionResult> UploadTemplate(IFormFile file, CancellationToken cancellationToken)
    {
        // The file is bound from the multipart form field whose name matches the parameter, file.
        await _mediator.Send(new UploadHtmlTemplateRequest(file), cancellationToken);

        return Ok();
    }

    [HttpGet]
    [Route("usage")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(TemplateUsageResponseModel), Description = "Returns a list of fields which use the specified template")]
    public async Task<IActionResult> GetTemplateUsage(Guid id, CancellationToken cancellationToken = default)
    {
        // id comes from the request values; the handler's usage model is returned unchanged.
        var result = await _mediator.Send(new GetTemplateUsageRequest(id), cancellationToken);

        return Ok(result);
    }
}
