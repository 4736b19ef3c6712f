/*
 * Serves an upload page whose files are first collected in a per-session area and then submitted
 * together. Every action turns its route and query values into a MediatR request and returns the
 * handler's result as a view, JSON, file or redirect. The browser uploads one file per POST to
 * page/{pageId}/file, lists the session at page/{pageId}/session, and can download or delete
 * single files. A POST to page/{pageId} then submits the session. The class attributes require
 * authentication, the page-enabled filter and the "FUA" license.
 */
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Web.Requests.Apps.Uploads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers.Apps;

[Authorize]
[PageEnabledFilter]
[Route("app/upload")]
[Licensed("FUA")]
public class UploadsController: Controller
{
    private readonly IMediator _mediator;

    public UploadsController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [Route("page/{pageId}")]
    public async Task<ActionResult> Index(string pageId, CancellationToken cancellationToken)
    {
        var model = await _mediator.Send(new GetUploadFilesRequest(pageId), cancellationToken);
        return View(model);
    }

    [HttpPost]
    [Route("page/{pageId}")]
    public async Task<ActionResult> Process(string pageId, string sessionId, CancellationToken cancellationToken = default)
    {
        // After submitting, the action stores the outcome as a TempData message and redirects to
        // Index. The message appears on the next GET, and refreshing that page does not post the
        // form again.
        var form = await Request.ReadFormAsync(cancellationToken);
        var response = await _mediator.Send(new SubmitUploadedFilesRequest(form, pageId, sessionId), cancellationToken);
        if (response.Success) TempData["SuccessMessage"] = "<b>Success!</b> All files were uploaded to the target destination.";
        else TempData["FailureMessage"] = "<b>Failure.!</b> An error occurred while uploading the files.";
        return RedirectToAction(nameof(Index), new { pageId });
    }

    [HttpDelete]
    [Route("page/{pageId}/file")]
    public async Task<ActionResult> Delete(string pageId, string sessionId, string fileName, CancellationToken cancellationToken)
    {
        await _mediator.Send(new DeleteUploadFileRequest(pageId, sessionId, fileName), cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// NoStore keeps browsers and proxies from storing downloaded file contents. Session uses the
    /// same setting for its file list.
    /// </summary>
    [HttpGet]
    [Route("page/{pageId}/file")]
    [ResponseCache(NoStore = true)]
    public async Task<ActionResult> Download(string pageId, string sessionId, string filename, CancellationToken cancellationToken = default)
    {
        DownloadFileResponse response = null;
        try
        {
            response  = await _mediator.Send(new DownloadFileRequest(pageId, sessionId, filename), cancellationToken);
        }
        catch
        {
            response?.Dispose();
            throw;
        }

        // The third argument sets the download file name, so the browser receives the file as an
        // attachment with its stored name and type.
        return File(response.Data, response.File.Type, response.File.Name);
    }

    [HttpGet]
    [Route("page/{pageId}/session")]
    [ResponseCache(NoStore = true)]
    public async Task<ActionResult<GetSessionFilesResponse>> Session(string pageId, string sessionId, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new GetSessionFilesRequest(pageId, sessionId), cancellationToken);
        return Ok(response);
    }

    [HttpPost]
    [Route("page/{pageId}/file")]
    public async Task<ActionResult> UploadFiles(string pageId, string sessionId, CancellationToken cancellationToken)
    {
        var form = await Request.ReadFormAsync(cancellationToken);
        // First() throws when the form carries no file. Only the first file of a multi-file form
        // is passed on.
        var file = form.Files.First();

        var fileStream = file.OpenReadStream();
        // The upload stream is disposed once this block ends, so the handler has to finish reading
        // it before its Send completes.
        await using (fileStream)
        {
            var response = await _mediator.Send(new UploadFilesRequest(pageId, sessionId, file.FileName, fileStream),
                cancellationToken);
            return Json(response);
        }
    }
    

    /// <summary>
    /// Thumbnails are cached by the client for 600 seconds, so a replaced file with the same name
    /// can show its old thumbnail for up to ten minutes.
    /// </summary>
    [HttpGet]
    [Route("page/{pageId}/thumbnail")]
    [ResponseCache(Duration = 600, Location = ResponseCacheLocation.Client)]
    public async Task<ActionResult> Thumbnail(string pageId, string sessionId, string name, CancellationToken cancellationToken = default)
    {
        GetSessionFileThumbnailResponse response = null;
        try
        {
            response = await _mediator.Send(new GetSessionFileThumbnailRequest(pageId, sessionId, name),
                cancellationToken);
        } 
        catch
        {
            response?.Dispose();
            throw;
        }

        // No download name is given, so the thumbnail is served inline with the content type from
        // the handler.
        return File(response.Data, response.ContentType);
    }
}
