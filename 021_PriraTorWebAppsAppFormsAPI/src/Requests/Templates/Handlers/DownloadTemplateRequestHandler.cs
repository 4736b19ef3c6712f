/*
 * Streams a stored form template back to a caller who may manage forms on the given page. The
 * permission check runs first, then the template is loaded by page and template id. Only a found
 * template is downloaded, and the response carries the stream and the template's name.
 */
using System.Security.Principal;
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates.Handlers
{
    public class DownloadTemplateRequestHandler : IRequestHandler<DownloadTemplateRequest, DownloadTemplateResponse>
    {
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;

        public DownloadTemplateRequestHandler(IFormTemplateService formTemplateService, IPermissionsService authz, IPrincipal user)
        {
            _formTemplateService = formTemplateService;
            _authz = authz;
            _user = user;
        }

        public async Task<DownloadTemplateResponse> Handle(DownloadTemplateRequest request, CancellationToken cancellationToken)
        {
            guard(request);
            var template = await _formTemplateService.LoadTemplate(request.PageId, request.TemplateId);
            // An unknown template id for the page gives 404 before any download is attempted.
            if (template == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
            // The stream is placed in the response as returned; this handler neither reads nor
            // disposes it.
            var stream = await _formTemplateService.DownloadTemplate(template);
            return new DownloadTemplateResponse
            {
                Data = stream,
                TemplateName = template.Name
            };
        }

        /// <summary>
        /// Throws 403 unless the user holds the Manage operation on the forms resource of the page
        /// id taken straight from the request.
        /// </summary>
        private void guard(DownloadTemplateRequest request)
        {
            if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), FormsOperations.Page.Manage))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }
        }
    }
}
