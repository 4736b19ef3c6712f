/*
 * Commits an upload session in three steps: find the upload page, turn the submitted form into
 * metadata using the page's field definitions, then ask the upload service to commit the session
 * for the current user with that metadata. A missing page stops the flow with a 404 before any
 * form parsing or commit takes place. The service's boolean outcome is passed back unchanged in
 * SubmitUploadedFilesResponse.
 */
using PriraTor.WebApps.App.Upload;
using Microsoft.AspNetCore.Http;
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Administration.Pages.Upload;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;

public class SubmitUploadedFilesRequestHandler : IRequestHandler<SubmitUploadedFilesRequest, SubmitUploadedFilesResponse>
{
    private readonly IUploadService _uploadService;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly IPageManagementService _pageManagement;
    private readonly IPrincipal _user;

    public SubmitUploadedFilesRequestHandler(
        IUploadService uploadService, 
        IFormMetadataFactory metadataFactory, 
        IPageManagementService pageManagement,
        IPrincipal user
    )
    {
        _uploadService = uploadService;
        _metadataFactory = metadataFactory;
        _pageManagement = pageManagement;
        _user = user;
    }
    
    public async Task<SubmitUploadedFilesResponse> Handle(
        SubmitUploadedFilesRequest request, 
        CancellationToken cancellationToken)
    {
        guard(request);
        var page = getPage(request.PageId);
        // getPage may return null, and this check is what turns an unknown page id into a 404
        // rather than a null dereference further down.
        if (page is null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }
        
        var metadata = await getMetadata(request.FormCollection, page, cancellationToken);

        // page.Id is passed rather than request.PageId, so the commit uses the id held by the
        // loaded page.
        var success = await  _uploadService.CommitSession(page.Id, request.SessionId, _user,metadata,cancellationToken);

        return new SubmitUploadedFilesResponse{
            Success = success
        };
    }

    /// <summary>
    /// Builds the metadata collection from the posted form values, guided by page.Fields, through
    /// the injected IFormMetadataFactory.
    /// </summary>
    private async Task<IMetadataCollection> getMetadata(IFormCollection form, IUploadPage page, CancellationToken cancellationToken = default)
    {
            var metadata = await _metadataFactory.From(form, page.Fields, cancellationToken);

            return metadata;
    }
    
    private IUploadPage? getPage(string pageId)
    {
        var page = _pageManagement.GetPage<IUploadPage>(pageId);

        return page;
    }

    private void guard(SubmitUploadedFilesRequest request)
    {
    }
}
