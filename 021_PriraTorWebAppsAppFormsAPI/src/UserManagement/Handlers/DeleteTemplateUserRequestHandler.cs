/*
 * Deletes a form template from a page for the current user. Handle runs guard first: the view
 * operation must be granted on the page's forms resource, then the page must be a DFA page with
 * user access enabled. It then loads the template so its owner can be checked, and deletes it by
 * the request's page and template id only when the caller owns it, comparing user ids without
 * regard to case, or is granted the create operation on the page.
 */
using PriraTor.WebApps.Forms.Templates;
using MediatR;
using System;
using System.Collections.Generic;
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
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class DeleteTemplateUserRequestHandler : IRequestHandler<DeleteTemplateUserRequest>
    {
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;

        public DeleteTemplateUserRequestHandler(IFormTemplateService formTemplateService,
            IPermissionsService authz,
            IPrincipal user,
            SettingsModel settingsModel)
        {
            _formTemplateService = formTemplateService;
            _authz = authz;
            _user = user;
            _settingsModel = settingsModel;
        }

        public async Task Handle(DeleteTemplateUserRequest request, CancellationToken cancellationToken)
        {
            guard(request);
            // The template is loaded only to read its owner; the delete itself goes by ids.
            FormTemplate template = await _formTemplateService.LoadTemplate(request.PageId, request.TemplateId);

            // An unknown template id ends in KeyNotFoundException and no delete call is made.
            if (template == null)
            {
                throw new KeyNotFoundException("Unable to find template");
            }

            // A non-owner passes only with the create operation; for example an owner "ABC" and
            // caller "abc" count as the same user.
            if (!string.Equals(template.UserId, IdentityHelper.GetUserId(_user), StringComparison.InvariantCultureIgnoreCase) && !_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
            {
                throw new UnauthorizedAccessException("Unable to edit the template from another user");
            }

            // Uses the same page and template ids that were just loaded and checked.
            await _formTemplateService.DeleteTemplate(request.PageId, request.TemplateId);
        }

        #region Guards

        private void guardPage(DeleteTemplateUserRequest request)
        {
            // Finds the page in the settings by id, casting matches to DFAPage before taking the
            // first.
            var dfaPage = _settingsModel.AppPages.Where(y => y.Id == request.PageId)
                .Cast<DFAPage>().FirstOrDefault();

            // A missing page or disabled user access throws UnauthorizedAccessException.
            if (dfaPage == null || !dfaPage.ControlPanelSettings.UserEnabled)
            {
                throw new UnauthorizedAccessException();
            }
        }

        private void guard(DeleteTemplateUserRequest request)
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
