// Written for the build: UploadsController.Thumbnail sends GetSessionFileThumbnailRequest (the address
// UploadFileModelFactory gives an image of a session), whose handler was not shipped. For a user who may view the page,
// the session file's thumbnail as the file management's thumbnail generators draw it (the first that takes the file's
// name; they write JPEG); a file not in the session, or one no generator takes, is not found.
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.Authorization.Contracts.Pages.Upload;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class GetSessionFileThumbnailRequestHandler : IRequestHandler<GetSessionFileThumbnailRequest, GetSessionFileThumbnailResponse>
{
    private readonly IUploadService _uploadService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly UploadFileModelFactory _uploadModelFactory;
    private readonly IPageManagementService _pageManagement;
    private readonly IEnumerable<IThumbnailGenerator> _generators;

    public GetSessionFileThumbnailRequestHandler(IPrincipal user, IUploadService uploadService, IPermissionsService authz,
        UploadFileModelFactory uploadModelFactory, IPageManagementService pageManagement, IEnumerable<IThumbnailGenerator> generators)
    {
        _user = user;
        _uploadService = uploadService;
        _authz = authz;
        _uploadModelFactory = uploadModelFactory;
        _pageManagement = pageManagement;
        _generators = generators;
    }

    public async Task<GetSessionFileThumbnailResponse> Handle(GetSessionFileThumbnailRequest request, CancellationToken cancellationToken)
    {
        if (!_authz.Authorize(_user, UploadResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/upload/page#view"))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden, "Access to resource forbidden");
        }

        var generator = _generators.FirstOrDefault(g => g.CanCreate(request.Name))
                        ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        var read = await _uploadService.ReadFileFromSession(request.PageId, request.SessionId, request.Name, cancellationToken)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        var thumbnail = new MemoryStream();
        await using (read.data)
        {
            await generator.Generate(read.data, thumbnail);
        }

        thumbnail.Position = 0;
        return new GetSessionFileThumbnailResponse
        {
            Data = thumbnail,
            ContentType = "image/jpeg",
            File = _uploadModelFactory.GetFileModel(read.file, _pageManagement.GetPage<IUploadPage>(request.PageId), request.SessionId)
        };
    }
}
