// Written for the build: UploadsController.Index sends GetUploadFilesRequest, whose handler was not shipped. The model
// is the upload page of that id (none: not found) for a user who may view it (as the upload handler checks), with a
// new upload session for the files, the page's fields mapped as the other apps map theirs (IMetadataToFieldMapper)
// and its restrictions; field defaults are resolved with the default filter context, as the forms review page does.
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.Authorization.Contracts.Pages.Upload;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Apps.Uploads;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class GetUploadFilesRequestHandler : IRequestHandler<GetUploadFilesRequest, MainUploadModel>
{
    private readonly IUploadService _uploadService;
    private readonly IPageManagementService _pageManagement;
    private readonly IMetadataToFieldMapper _mapper;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetUploadFilesRequestHandler(IUploadService uploadService, IPageManagementService pageManagement,
        IMetadataToFieldMapper mapper, IPermissionsService authz, IPrincipal user)
    {
        _uploadService = uploadService;
        _pageManagement = pageManagement;
        _mapper = mapper;
        _authz = authz;
        _user = user;
    }

    public async Task<MainUploadModel> Handle(GetUploadFilesRequest request, CancellationToken cancellationToken)
    {
        var page = _pageManagement.GetPage<IUploadPage>(request.PageId)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, "Could not find the requested page");
        if (!_authz.Authorize(_user, UploadResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/upload/page#view"))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden, "Access to resource forbidden");
        }

        var session = await _uploadService.CreateSession(page.Id, Guid.NewGuid().ToString("N"));
        var fields = _mapper.Translate(page.Fields ?? Enumerable.Empty<Administration.Fields.Field>(), new FilterContextBuilderFactory().Default().Build()).ToList();
        return new MainUploadModel
        {
            Id = page.Id,
            Name = page.Name,
            Session = session.Id,
            MetaDataFields = fields,
            ColumnCount = page.ColumnCount,
            OutputButtonText = page.OutputButtonText,
            Restrictions = page.Restrictions == null
                ? null
                : new UploadRestrictionsModel { Length = page.Restrictions.Length, Type = page.Restrictions.Type, Count = page.Restrictions.Count },
            VueFields = fields.Where(f => f.Vue != null).Select(f => f.Vue).ToList()
        };
    }
}
