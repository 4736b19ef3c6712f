/*
 * Serves the HTML message shown after a form is saved and the one shown for a token error, both
 * under api/page/{pageId}/messages. Each action forwards the page id and query values to a MediatR
 * handler and returns its response object as JSON. Neither action takes a cancellation token, so
 * the handlers get the default token.
 */
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages;

/// <summary>
/// API Controller for custom form messages
/// </summary>
[Route("api/page")]
[PageEnabledFilter]
[LicensedApi("DFA")]
public class FormMessagesController : Controller
{
	private readonly IMediator _mediator;

	/// <summary>
	/// Creates FormMessagesController instance
	/// </summary>
	/// <param name="mediator"></param>
	public FormMessagesController(IMediator mediator)
	{
		_mediator = mediator;
	}

	/// <summary>
	/// Returns html content for the form save message
	/// </summary>
	/// <returns></returns>
	/// <response code="200">Returned save message content</response>
	[HttpGet]
	[Route("{pageId}/messages/save")]
	[SwaggerResponse(HttpStatusCode.OK, typeof(GetSaveMessageResponse), Description = "Returned save message content")]
	public async Task<IActionResult> GetSaveMessage(string pageId, string token, Guid savedId)
	{
		// token and savedId bind from the query string, and savedId becomes the request's save id,
		// which is used to look up the saved form.
		var msg = await _mediator.Send(new GetSaveMessageRequest(pageId, token, savedId));
		return Ok(msg);
	}

	/// <summary>
	/// Returns html content for the form token error message
	/// </summary>
	/// <returns></returns>
	/// <response code="200">Returned token error message content</response>
	[HttpGet]
	[Route("{pageId}/messages/tokenerror")]
	[SwaggerResponse(HttpStatusCode.OK, typeof(GetTokenErrorMessageResponse), Description = "Returned token error message content")]
	public async Task<IActionResult> GetTokenErrorMessage(string pageId, string token)
	{
		// Only the page id and token are sent, with no saved form involved.
		var msg = await _mediator.Send(new GetTokenErrorMessageRequest(pageId, token));
		return Ok(msg);
	}
}
