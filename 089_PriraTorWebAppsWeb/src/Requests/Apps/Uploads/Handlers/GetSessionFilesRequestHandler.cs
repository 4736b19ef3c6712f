// Written for the build: UploadsController.Session sends GetSessionFilesRequest (the uploads page lists the files of its
// session with it), whose handler was not shipped. For a user who may view the page (as the upload handler checks), the
// session's files as the upload handler answers each one; a session the page doesn't hold is not found.
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.Authorization.Contracts.Pages.Upload;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class GetSessionFilesRequestHandler : IRequestHandler<GetSessionFilesRequest, GetSessionFilesResponse>
{
    private readonly IUploadService _uploadService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly UploadFileModelFactory _uploadModelFactory;
    private readonly IPageManagementService _pageManagement;

    public GetSessionFilesRequestHandler(IPrincipal user, IUploadService uploadService, IPermissionsService authz,
        UploadFileModelFactory uploadModelFactory, IPageManagementService pageManagement)
    {
        _user = user;
        _uploadService = uploadService;
        _authz = authz;
        _uploadModelFactory = uploadModelFactory;
        _pageManagement = pageManagement;
    }

    public async Task<GetSessionFilesResponse> Handle(GetSessionFilesRequest request, CancellationToken cancellationToken)
    {
        if (!_authz.Authorize(_user, UploadResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/upload/page#view"))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden, "Access to resource forbidden");
        }

        var page = _pageManagement.GetPage<IUploadPage>(request.PageId);
        var files = await _uploadService.GetSessionFiles(request.PageId, request.SessionId)
                    ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        return new GetSessionFilesResponse
        {
            Files = files.Select(file => _uploadModelFactory.GetFileModel(file, page, request.SessionId)).ToList()
        };
    }
}
