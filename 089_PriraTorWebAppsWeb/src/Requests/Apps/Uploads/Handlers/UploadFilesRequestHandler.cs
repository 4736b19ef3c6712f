/*
 * Adds one uploaded stream to a page's upload session after checking that the current user may
 * view that upload page. The permission check runs first and throws 403 on refusal, so nothing is
 * stored for a user without access. The stored file is then turned into a one-element Files list
 * through UploadFileModelFactory.
 */
using System.Net;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.Authorization.Contracts.Pages.Upload;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class UploadFilesRequestHandler : IRequestHandler<UploadFilesRequest, UploadFilesResponse>
{
    private readonly IUploadService _uploadService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly UploadFileModelFactory _uploadModelFactory;
    private readonly IPageManagementService _pageManagement;

    public UploadFilesRequestHandler(
        IPrincipal user, 
        IUploadService uploadService,
        IPermissionsService authz,
        UploadFileModelFactory uploadModelFactory,
        IPageManagementService pageManagement
    )
    {
        _user = user;
        _uploadService = uploadService;
        _authz = authz;
        _uploadModelFactory = uploadModelFactory;
        _pageManagement = pageManagement;
    }
    
    public async Task<UploadFilesResponse> Handle(
        UploadFilesRequest request, 
        CancellationToken cancellationToken)
    {
        guard(request.PageId);       
        var uploadFile = await _uploadService.AddFileToSession(
            request.PageId, request.SessionId, request.Name, request.Data, cancellationToken);

        // The page is looked up only after the file is stored. The model factory needs the page to
        // build the file's URLs.
        return new UploadFilesResponse {
            Files = new[] {
                _uploadModelFactory.GetFileModel(uploadFile, getPage(request.PageId), request.SessionId)
            }
        };
    }
    private IUploadPage getPage(string pageId)
    {
        var page = _pageManagement.GetPage<IUploadPage>(pageId);
        return page;
    }
    
    /// <summary>
    /// Asks the permission service whether the user holds the view operation on the upload resource
    /// for this page id. A false answer ends in an HttpResponseException with Forbidden.
    /// </summary>
    private void guard(string pageId)
    {
        const string perm = "http://webapps.prirator.com/authorization/operations/upload/page#view";
        if (_authz.Authorize(_user, UploadResource.ForPage(pageId), perm))
        {
            return;
        }
        throw new HttpResponseException(HttpStatusCode.Forbidden, "Access to resource forbidden");
    }
}
