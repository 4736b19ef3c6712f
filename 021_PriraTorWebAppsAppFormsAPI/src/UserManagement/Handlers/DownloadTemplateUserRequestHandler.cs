/*
 * Returns the downloadable data of one form template from a page. Handle runs guard first: the
 * view operation must be granted on the page's forms resource, then the page must be a DFA page
 * with user access enabled. It then loads the template by page and id and asks the template
 * service to produce its data. Unlike the update and delete handlers, no owner check is made, so
 * passing the guards is enough to download any template on the page.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.Forms.Templates;
using MediatR;
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class DownloadTemplateUserRequestHandler : IRequestHandler<DownloadTemplateUserRequest, DownloadTemplateResponse>
    {
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;

        public DownloadTemplateUserRequestHandler(IFormTemplateService formTemplateService,
            IPermissionsService authz,
            IPrincipal user,
            SettingsModel settingsModel)
        {
            _formTemplateService = formTemplateService;
            _authz = authz;
            _user = user;
            _settingsModel = settingsModel;
        }

        public async Task<DownloadTemplateResponse> Handle(DownloadTemplateUserRequest request, CancellationToken cancellationToken)
        {
            guard(request);
            // The template is loaded first because DownloadTemplate takes the template object
            // rather than its id.
            var template = await _formTemplateService.LoadTemplate(request.PageId, request.TemplateId);
            // A missing template id makes template null here, which is reported as not found.
            if (template == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
            // Data comes from the template service for the loaded template, and TemplateName
            // carries that template's stored Name.
            return new DownloadTemplateResponse
            {
                Data = await _formTemplateService.DownloadTemplate(template),
                TemplateName = template.Name
            };
        }

        #region Guards

        private void guardPage(DownloadTemplateUserRequest request)
        {
            // Finds the page in the settings by id, casting matches to DFAPage before taking the
            // first.
            var dfaPage = _settingsModel.AppPages.Where(y => y.Id == request.PageId)
                .Cast<DFAPage>().FirstOrDefault();

            // An unknown page id or disabled user access throws UnauthorizedAccessException.
            if (dfaPage == null || !dfaPage.ControlPanelSettings.UserEnabled)
            {
                throw new UnauthorizedAccessException();
            }
        }

        private void guard(DownloadTemplateUserRequest request)
        {
            // A missing view permission gives a 403 through HttpResponseException before page
            // settings are read.
            if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            guardPage(request);
        }

        #endregion
    }
}
