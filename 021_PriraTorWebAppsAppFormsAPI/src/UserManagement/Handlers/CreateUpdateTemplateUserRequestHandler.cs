/*
 * Creates or updates a form template on a page for the current user. Handle runs guard first: the
 * view operation must be granted on the page's forms resource, then the page must be a DFA page
 * with user access enabled. It then loads the template by the id in the request model. A missing
 * template is mapped into a new FormTemplate owned by the caller and saved; an existing one may be
 * changed only by its owner or by a caller granted the create operation, and is then overwritten
 * in place from the request model and saved.
 */
using AutoMapper;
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
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class CreateUpdateTemplateUserRequestHandler : IRequestHandler<CreateUpdateUserTemplateRequest>
    {
        /// <summary>
        /// One mapper built from FormTemplateProfile and shared by every instance of this handler;
        /// its reverse map never copies Metadata from a model.
        /// </summary>
        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new FormTemplateProfile());
        }).CreateMapper();
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;

        public CreateUpdateTemplateUserRequestHandler(IFormTemplateService formTemplateService,
            IPermissionsService authz,
            IPrincipal user,
            SettingsModel settingsModel)
        {
            _formTemplateService = formTemplateService;
            _authz = authz;
            _user = user;
            _settingsModel = settingsModel;
        }

        public async Task Handle(CreateUpdateUserTemplateRequest request, CancellationToken cancellationToken)
        {
            guard(request);
            // request.Template must not be null, since its Id decides between creating and
            // updating.
            var template = await _formTemplateService.LoadTemplate(request.PageId, request.Template.Id);
            if (template == null)
            {
                // UserId is set after mapping, so the new template is owned by the caller whatever
                // the model carried.
                var templateToSave = _mapper.Map<FormTemplate>(request.Template);
                templateToSave.UserId = IdentityHelper.GetUserId(_user);
                await _formTemplateService.SaveTemplate(request.PageId, templateToSave);
            }
            else
            {
                // Owner ids are compared ignoring case, so "ABC" and "abc" match; a caller who is
                // not the owner still passes if granted the create operation on the page.
                if (!string.Equals(template.UserId, IdentityHelper.GetUserId(_user), StringComparison.InvariantCultureIgnoreCase) && !_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
                {
                    throw new UnauthorizedAccessException("Unable to edit the template from another user");
                }

                // Maps the model onto the loaded template instead of building a new one, so its
                // stored Metadata survives the update.
                _mapper.Map(request.Template, template);
                await _formTemplateService.SaveTemplate(request.PageId, template);
            }
        }

        #region Guards

        private void guardPage(CreateUpdateUserTemplateRequest request)
        {
            // Looks the page up in the settings by id and casts matches to DFAPage before taking
            // the first.
            var dfaPage = _settingsModel.AppPages.Where(y => y.Id == request.PageId)
                .Cast<DFAPage>().FirstOrDefault();

            // An unknown page id or disabled user access ends in UnauthorizedAccessException.
            if (dfaPage == null || !dfaPage.ControlPanelSettings.UserEnabled)
            {
                throw new UnauthorizedAccessException();
            }
        }

        private void guard(CreateUpdateUserTemplateRequest request)
        {
            // Runs before any template is loaded; a missing view permission gives a 403 through
            // HttpResponseException, and only then are page settings checked.
            if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            guardPage(request);
        }

        #endregion
    }
}
