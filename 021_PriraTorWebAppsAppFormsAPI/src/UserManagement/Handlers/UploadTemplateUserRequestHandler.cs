/*
 * Handles a user's template upload for a forms page by checking permissions and page settings,
 * then streaming the uploaded file to the template service under the caller's user id. guard runs
 * first and throws before any file is opened, so a rejected request never reads the upload. The
 * permission check comes before the page check. A caller lacking view rights therefore gets a
 * Forbidden HttpResponseException even on a page that disallows uploads.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class UploadTemplateUserRequestHandler : IRequestHandler<UploadTemplateUserRequest>
    {
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;

        public UploadTemplateUserRequestHandler(IFormTemplateService formTemplateService, IPermissionsService authz, IPrincipal user, SettingsModel settingsModel)
        {
            _formTemplateService = formTemplateService;
            _authz = authz;
            _user = user;
            _settingsModel = settingsModel;
        }

        public async Task Handle(UploadTemplateUserRequest request, CancellationToken cancellationToken)
        {
            guard(request);

            // Because the await sits inside the using, the stream stays open until UploadTemplate
            // finishes and is disposed even if the upload throws.
            using (var fs = request.TemplateFile.OpenReadStream())
            {
                await _formTemplateService.UploadTemplate(request.PageId, fs, _user.GetUserId());
            }
        }

        private void guardPage(UploadTemplateUserRequest request)
        {
            // Where keeps the pages whose Id matches, Cast treats them as DFAPage, and
            // FirstOrDefault yields null when none match.
            var page = _settingsModel.AppPages.Where(y=>y.Id == request.PageId).Cast<DFAPage>().FirstOrDefault();

            // Both flags must be true. For example, a matching page with UserEnabled true but
            // UserAllowTemplateUpload false still throws.
            if (page is null || !page.ControlPanelSettings.UserEnabled || !page.ControlPanelSettings.UserAllowTemplateUpload)
            {
                throw new UnauthorizedAccessException();
            }
        }

        private void guard(UploadTemplateUserRequest request)
        {
            if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                throw new HttpResponseException(System.Net.HttpStatusCode.Forbidden, null);
            }
            
            guardPage(request);
        }
    }
}
