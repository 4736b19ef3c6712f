/*
 * Stores an uploaded template file for a page once the user is known to have manage rights on that
 * page's forms. The file is read through a stream that is opened only after the check and disposed
 * when the service call finishes.
 */
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates.Handlers
{
public class UploadTemplateRequestHandler : IRequestHandler<UploadTemplateRequest>
{
    private readonly IFormTemplateService _formTemplateService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public UploadTemplateRequestHandler(IFormTemplateService formTemplateService, IPermissionsService authz, IPrincipal user)
    {
        _formTemplateService = formTemplateService;
        _authz = authz;
        _user = user;
    }

    public async Task Handle(UploadTemplateRequest request, CancellationToken cancellationToken)
    {
        guard(request);
        // The using block closes the read stream even if the upload throws. Because disposal
        // follows the awaited call, the service has to finish reading before it returns.
        using (var fs = request.TemplateFile.OpenReadStream())
        {
            await _formTemplateService.UploadTemplate(request.PageId, fs);
        }
    }

    /// <summary>
    /// Throws 403 unless the user holds the Manage operation on the forms resource of the request's
    /// page.
    /// </summary>
    private void guard(UploadTemplateRequest request)
    {
        if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), FormsOperations.Page.Manage))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }
}
}
