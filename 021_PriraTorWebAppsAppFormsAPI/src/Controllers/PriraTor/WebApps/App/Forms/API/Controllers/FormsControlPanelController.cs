/*
 * Serves the user side of a forms page under api/page/forms/controlPanel: listing and cloning the
 * current user's forms and managing that user's templates. It uses the same authorization,
 * page-enabled and DFA license gates as the admin template controller. Every action except the
 * upload-permission check builds a user request, sends it through MediatR and returns its result
 * or an empty 200. The permission check instead reads the injected SettingsModel directly to find
 * the page's control panel settings. Template routes put templates/ ahead of the page id, while
 * form routes put the page id first.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.App.Forms.API.UserManagement;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.App.Forms.API.Controllers.PriraTor.WebApps.App.Forms.API.Controllers
{
	/// <summary>
	/// API Controller for management of forms as a normal user
	/// </summary>
	[Authorize]
	[Route("api/page/forms/controlPanel")]
	[PageEnabledFilter]
	[LicensedApi("DFA")]
	public class FormsControlPanelController : Controller
	{
		/// <summary>
		/// Creates FormController instance
		/// </summary>
		/// <param name="mediator"></param>
		/// <param name="settingsModel"></param>
		public FormsControlPanelController(IMediator mediator, SettingsModel settingsModel)
		{
			_mediator = mediator;
			// Settings are held for the life of the controller and read only by GetCanUpload.
			_settingsModel = settingsModel;
		}

		/// <summary>
		/// Gets the forms for the user
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="query"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>GetFormsResult</returns>
		[HttpGet]
		[Route("{pageId}/forms")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(GetFormsResponse)
			, Description = "Successfully listed forms")]
		public async Task<IActionResult> GetForms(string pageId, [FromQuery] FormQueryParameters query, CancellationToken cancellationToken)
		{
			// Query parameters are bound by name from the query string into FormQueryParameters
			// and passed on with the page id.
			var result = await _mediator.Send(new GetUserFormsRequest(pageId, query), cancellationToken);
			return Ok(result);
		}

		/// <summary>
		/// Clones a form for the user
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="formId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>Data of the form</returns>
		[HttpPost]
		[Route("{pageId}/forms/clone")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(Guid))]
		public async Task<IActionResult> CloneForm(string pageId, Guid formId, CancellationToken cancellationToken)
		{
			// formId comes from the query string, not the body, and the handler's result,
			// documented as a Guid, is returned as is.
			var result = await _mediator.Send(new CloneUserFormRequest(pageId, formId), cancellationToken);
			return Ok(result);
		}

		/// <summary>
		/// Gets the available templates for a user
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>User templates list</returns>
		[HttpGet]
		[Route("templates/{pageId}")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(FormTemplateModel[]))]
		public async Task<IActionResult> GetTemplates(string pageId, CancellationToken cancellationToken)
		{
			var result = await _mediator.Send(new GetTemplatesUserRequest(pageId), cancellationToken);
			return Ok(result);
		}

		/// <summary>
		/// Gets whether a user is allowed to upload a template
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>Bool</returns>
		[HttpGet]
		[Route("templates/{pageId}/canUpload")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(FormTemplateModel[]))]
		public async Task<IActionResult> GetCanUpload(string pageId, CancellationToken cancellationToken)
		{
			// Picks the first configured page with this id that is a DFAPage and returns its
			// UserAllowTemplateUpload flag. When no page matches, the null-conditional yields null
			// rather than false, and Ok then sends no boolean in the body. No mediator call or
			// await is made, so the work finishes synchronously.
			return Ok(_settingsModel.AppPages.Where(y => y.Id == pageId && y is DFAPage).Cast<DFAPage>().FirstOrDefault()?.ControlPanelSettings.UserAllowTemplateUpload);
		}

		/// <summary>
		/// Deletes a template for a user
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="templateId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>Ok Response</returns>
		[HttpDelete]
		[Route("templates/{pageId}")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(void))]
		public async Task<IActionResult> DeleteTemplate(string pageId, Guid templateId, CancellationToken cancellationToken)
		{
			// Uses the same verb-based split as the other templates/{pageId} actions; templateId
			// binds from the query string.
			await _mediator.Send(new DeleteTemplateUserRequest(pageId, templateId), cancellationToken);
			return Ok();
		}

		/// <summary>
		/// Creates or updates a template for a user. If the template has an Id, that id will be used
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="template"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>Ok Response</returns>
		[HttpPost]
		[Route("templates/{pageId}")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(void))]
		public async Task<IActionResult> CreateUpdateTemplate(string pageId, [FromBody] FormTemplateModel template, CancellationToken cancellationToken)
		{
			// Sends the user variant of the save request with the body forwarded unchanged.
			await _mediator.Send(new CreateUpdateUserTemplateRequest(pageId, template), cancellationToken);
			return Ok();
		}

		/// <summary>
		/// Download a template as an xml for a user
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="templateId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>Template file</returns>
		[HttpGet]
		[ResponseCache(NoStore = true)]
		[Route("templates/{pageId}/{templateId}/download")]
		public async Task<ActionResult> DownloadTemplate(string pageId, Guid templateId, CancellationToken cancellationToken)
		{
			DownloadTemplateResponse? response = null;

			try
			{
				// Sends the user variant of the download request, which supplies the XML data and
				// template name used below.
				response = await _mediator.Send(new DownloadTemplateUserRequest(pageId, templateId), cancellationToken);
			}
			catch
			{
				// Clear the data from memory if it is an exception. Swallow implicitly rethrows so its the same exception
				response?.Dispose();
				throw;
			}

			// The file name follows the admin download, so page p1 with template Intake gives
			// p1-Intake.xml, and NoStore keeps the response out of caches.
			return File(response.Data, "text/xml", $"{pageId}-{response.TemplateName}{".xml"}");
		}

		/// <summary>
		/// Upload a template from an xml for a user
		/// </summary>
		/// <param name="pageId"></param>
		/// <param name="file"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>Ok Response</returns>
		[HttpPost]
		[Route("templates/{pageId}/upload")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(void))]
		public async Task<IActionResult> UploadTemplate(string pageId, IFormFile file, CancellationToken cancellationToken)
		{
			// The uploaded XML arrives as the multipart field file and is forwarded to the user
			// upload handler unread.
			await _mediator.Send(new UploadTemplateUserRequest(pageId, file), cancellationToken);
			return Ok();
		}

		private readonly IMediator _mediator;
		private readonly SettingsModel _settingsModel;
	}
}
