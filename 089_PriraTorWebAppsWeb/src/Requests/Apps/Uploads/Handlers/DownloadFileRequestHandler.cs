/*
 * Handles DownloadFileRequest by reading a named file from a page's upload session. It returns the
 * file's stream together with an UploadFile model built by UploadFileModelFactory.
 */
using System.Net;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Administration.Pages;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class DownloadFileRequestHandler : IRequestHandler<DownloadFileRequest, DownloadFileResponse>
{
    private readonly App.Upload.IUploadService _uploadService;
    private readonly UploadFileModelFactory _fileModelFactory;
    private readonly IPageManagementService _pageManagement;

    public DownloadFileRequestHandler(App.Upload.IUploadService uploadService, UploadFileModelFactory fileModelFactory, IPageManagementService pageManagement)
    {
        _uploadService = uploadService;
        _fileModelFactory = fileModelFactory;
        _pageManagement = pageManagement;
    }
    public async Task<DownloadFileResponse> Handle(DownloadFileRequest request, CancellationToken cancellationToken)
    {
        guard(request);
        var page = _pageManagement.GetPage<Administration.Pages.Upload.IUploadPage>(request.PageId);
        var uploadResult = await _uploadService.ReadFileFromSession(
            request.PageId, request.SessionId, request.Name, cancellationToken);
        // ReadFileFromSession returns a nullable tuple of file and data. No value means the file
        // is absent, which is reported as 404 before any model is built.
        if (!uploadResult.HasValue)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // The response takes over the stream returned by the service. The caller must dispose the
        // DownloadFileResponse to close that stream.
        return new DownloadFileResponse {
            Data = uploadResult.Value.data,
            File = _fileModelFactory.GetFileModel(uploadResult.Value.file, page, request.SessionId)
        };
    }

    private void guard(DownloadFileRequest request)
    {
    }
}
