/*
 * Lists the form templates of a page as API models. Handle runs guard first: the view operation
 * must be granted on the page's forms resource, then the page must be a DFA page with user access
 * enabled. It then takes the page's template list from the template service and maps it through a
 * shared mapper built from FormTemplateProfile. No owner filter is applied here, so every template
 * the service returns for the page reaches the caller.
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

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class GetTemplatesUserRequestHandler : IRequestHandler<GetTemplatesUserRequest, FormTemplateModel[]>
    {
        /// <summary>
        /// Built once from FormTemplateProfile and shared by every instance; its outbound map fills
        /// MetadataCount.
        /// </summary>
        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new FormTemplateProfile());
        }).CreateMapper();
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;

        public GetTemplatesUserRequestHandler(IFormTemplateService formTemplateService,
            IPermissionsService authz,
            IPrincipal user,
            SettingsModel settingsModel)
        {
            _formTemplateService = formTemplateService;
            _authz = authz;
            _user = user;
            _settingsModel = settingsModel;
        }

        public async Task<FormTemplateModel[]> Handle(GetTemplatesUserRequest request, CancellationToken cancellationToken)
        {
            guard(request);
            var templates = await _formTemplateService.GetTemplateList(request.PageId);

            // ToArray materialises the list before mapping; each template becomes a model whose
            // MetadataCount is its metadata entry count, for example two entries give 2.
            return _mapper.Map<FormTemplateModel[]>(templates.ToArray());
        }
        #region Guards

        private void guardPage(GetTemplatesUserRequest request)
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

        private void guard(GetTemplatesUserRequest request)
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
