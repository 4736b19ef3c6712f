/*
 * Handles DeleteUploadFileRequest in three steps: load the upload page, ask the upload service to
 * remove the named file from the session, then turn the removed file into an UploadFile model. A
 * null result from RemoveFileFromSession becomes a 404 HttpResponseException, so callers only get
 * a model for a file that was actually removed. The page is fetched first because the model
 * factory needs its Id to build the download, delete and thumbnail URLs.
 */
using System.Net;
using MediatR;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class DeleteUploadFileRequestHandler : IRequestHandler<DeleteUploadFileRequest, UploadFile>
{
    private readonly App.Upload.IUploadService _uploadService;
    private readonly UploadFileModelFactory _uploadModelFactory;
    private readonly IPageManagementService _pageManagement;

    public DeleteUploadFileRequestHandler(
        App.Upload.IUploadService uploadService,
        IPageManagementService pageManagement,
        UploadFileModelFactory uploadModelFactory
    )
    {
        _uploadService = uploadService;
        _pageManagement = pageManagement;
        _uploadModelFactory = uploadModelFactory;
    }

    public async Task<UploadFile> Handle(DeleteUploadFileRequest request, CancellationToken cancellationToken)
    {
        guard(request);
        
        var page = _pageManagement.GetPage<Administration.Pages.Upload.IUploadPage>(request.PageId);
        var uploadFile = await _uploadService.RemoveFileFromSession(
            request.PageId, request.SessionId, request.Name, cancellationToken)
            ?? throw new HttpResponseException(HttpStatusCode.NotFound);

        return _uploadModelFactory.GetFileModel(uploadFile, page, request.SessionId);
    }

    private void guard(DeleteUploadFileRequest request)
    {
    }
}
