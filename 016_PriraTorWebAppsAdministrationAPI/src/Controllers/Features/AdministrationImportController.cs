/*
 * Accepts an uploaded settings file as multipart form data in two separate calls: one checks the
 * file and reports what it contains, and the other imports selected app pages from it. Both
 * actions forward the form values through the mediator and return the handler's response with a
 * 200. Nothing is kept between the two calls, so the import call has to send the file again along
 * with the pages it selects.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;
using PriraTor.WebApps.Administration.API.Requests.Import.SettingsFile;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;

namespace PriraTor.WebApps.Administration.API.Controllers.Features
{
    /// <summary>
    /// Every action requires the administrator policy, and the permission attribute ties both
    /// actions to the apppages.pages.create key.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("administration/import")]
    [NorvetraPermission("apppages", "apppages.pages.create")]
    public class AdministrationImportController : Controller
    {
        private readonly IMediator _mediator;
        public AdministrationImportController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpPost]
        [Route("settingsFile")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SettingsFileImportResponse), Description = "setting file upload and parse")]
        public async Task<IActionResult> UploadSettingsFile([FromForm] ParseFileModel model, CancellationToken cancellationToken)
        {
            // Only the uploaded file is taken from the bound form model and forwarded.
            var response = await _mediator.Send(new CheckSettingsFileRequest(model.SettingsFile), cancellationToken);
            return Ok(response);
        }

        [HttpPost]
        [Route("settingsFile/importAppPages")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SettingsFileImportResponse), Description = "setting file upload and parse")]
        public async Task<IActionResult> ImportAppPagesFromSettings([FromForm] ImportAppPagesFromSettingsModel model, CancellationToken cancellationToken)
        {
            // The file is uploaded again here instead of being reused from the check call, because
            // this controller holds nothing between requests.
            var response = await _mediator.Send(new ImportAppPagesRequest(model.AppPagesToImport, model.SettingsFile), cancellationToken);
            return Ok(response);
        }
    }
}
