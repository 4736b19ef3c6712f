/*
 * Exposes the administrative template endpoints for a forms page under api/page/forms/templates.
 * Each action turns its route, query or body input into a request object and hands it to MediatR,
 * so all storage and checks happen in the matching handlers. Access requires an authenticated user
 * plus the page-enabled filter and the DFA license check set on the class. Listing returns the
 * handler result as JSON, delete, save and upload return an empty 200, and download sends the
 * handler's data back as an XML file.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.App.Forms.API.Requests.Templates;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.App.Forms.API.Controllers;

/// <summary>
/// API controller for managing Templates
/// </summary>
[Authorize]
[Route("api/page/forms/templates")]
[PageEnabledFilter]
[LicensedApi("DFA")]
public class FormsTemplateController : Controller
{
	/// <summary>
	/// Creates FormsTemplateController instance
	/// </summary>
	/// <param name="mediator"></param>
	public FormsTemplateController(IMediator mediator)
	{
		// The mediator is the only dependency, and every action dispatches through it.
		_mediator = mediator;
	}

	/// <summary>
	/// Gets the available templates
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="cancellationToken"></param>
	/// <returns>List of templates</returns>
	[HttpGet]
	[Route("{pageId}")]
	[SwaggerResponse(HttpStatusCode.OK, typeof(FormTemplateModel[]))]
	public async Task<IActionResult> GetTemplates(string pageId, CancellationToken cancellationToken)
	{
		var result = await _mediator.Send(new GetTemplatesRequest(pageId), cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Deletes a template
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="templateId"></param>
	/// <param name="cancellationToken"></param>
	/// <returns>Ok Response</returns>
	[HttpDelete]
	[Route("{pageId}")]
	[SwaggerResponse(HttpStatusCode.OK, typeof(void))]
	public async Task<IActionResult> DeleteTemplate(string pageId, Guid templateId, CancellationToken cancellationToken)
	{
		// Shares the {pageId} route with the list and save actions and is told apart only by the
		// DELETE verb; templateId is not in the route, so it binds from the query string.
		await _mediator.Send(new DeleteTemplateRequest(pageId, templateId), cancellationToken);
		return Ok();
	}

	/// <summary>
	/// Creates or updates a template. If the template has an Id, that id will be used
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="template"></param>
	/// <param name="cancellationToken"></param>
	/// <returns>Ok Response</returns>
	[HttpPost]
	[Route("{pageId}")]
	[SwaggerResponse(HttpStatusCode.OK, typeof(void))]
	public async Task<IActionResult> CreateUpdateTemplate(string pageId, [FromBody] FormTemplateModel template, CancellationToken cancellationToken)
	{
		// The body is bound from JSON and forwarded unchanged to the handler that performs the
		// insert or update.
		await _mediator.Send(new CreateUpdateTemplateRequest(pageId, template), cancellationToken);
		return Ok();
	}

	/// <summary>
	/// Download a template as an xml
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="templateId"></param>
	/// <param name="cancellationToken"></param>
	/// <returns>Template file</returns>
	[HttpGet]
	[ResponseCache(NoStore = true)]
	[Route("{pageId}/{templateId}/download")]
	public async Task<ActionResult> DownloadTemplate(string pageId, Guid templateId, CancellationToken cancellationToken)
	{
		DownloadTemplateResponse? response = null;

		try
		{
			response = await _mediator.Send(new DownloadTemplateRequest(pageId, templateId), cancellationToken);
		}
		catch
		{
			// Clear the data from memory if it is an exception. Swallow implicitly rethrows so its the same exception
			response?.Dispose();
			throw;
		}

		// The download name is the page id, a dash, the template name and .xml, so page p1 with
		// template Intake gives p1-Intake.xml.
		return File(response.Data, "text/xml", $"{pageId}-{response.TemplateName}{".xml"}");
	}

	/// <summary>
	/// Upload a template from an xml
	/// </summary>
	/// <param name="pageId"></param>
	/// <param name="file"></param>
	/// <param name="cancellationToken"></param>
	/// <returns>Ok Response</returns>
	[HttpPost]
	[Route("{pageId}/upload")]
	[SwaggerResponse(HttpStatusCode.OK, typeof(void))]
	public async Task<IActionResult> UploadTemplate(string pageId, IFormFile file, CancellationToken cancellationToken)
	{
		// The file binds from the multipart form field named file and is forwarded unread.
		await _mediator.Send(new UploadTemplateRequest(pageId, file), cancellationToken);
		return Ok();
	}

	private readonly IMediator _mediator;
}
