/*
 * Returns a page of forms for the current user on one page. Handle calls guard, maps the request
 * into a FormsQuery with FormProfile, sets UsersForms to true and IncludeOutput to false, sends
 * the query through MediatR and maps the FormsQueryResult back into a GetFormsResponse with the
 * same mapper. Its guard checks the page settings before the permission, and both failures throw
 * UnauthorizedAccessException rather than a 403.
 */
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Queries;
using AutoMapper;
using MediatR;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class GetUserFormsRequestHandler : IRequestHandler<GetUserFormsRequest, GetFormsResponse>
    {
        /// <summary>
        /// Static mapper built once from FormProfile and used both ways: request to FormsQuery and
        /// query result to GetFormsResponse.
        /// </summary>
        private static readonly IMapper _mapper = createMapper();
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly IMediator _mediator;
        private readonly SettingsManager _settingsManager;

        private static IMapper createMapper()
        {
            return new MapperConfiguration(expression =>
            {
                expression.AddProfile<FormProfile>();
            }).CreateMapper();
        }

        public GetUserFormsRequestHandler(IPermissionsService authz,
            IPrincipal user,
            IMediator mediator,
            SettingsManager settingsManager)
        {
            _authz = authz;
            _user = user;
            _mediator = mediator;
            _settingsManager = settingsManager;
        }

        public async Task<GetFormsResponse> Handle(GetUserFormsRequest request, CancellationToken cancellationToken)
        {
            guard(request.PageId);
            var response = await getForms(request, cancellationToken);
            return _mapper.Map<GetFormsResponse>(response);
        }

        private async Task<FormsQueryResult> getForms(GetUserFormsRequest request, CancellationToken cancellationToken)
        {
            var query = _mapper.Map<FormsQuery>(request);
            // The flags are set after mapping, so they replace whatever the mapped request may
            // have supplied.
            query.UsersForms = true;
            query.IncludeOutput = false;
            return await _mediator.Send(query, cancellationToken);
        }

        #region Guards

        private void guard(string pageId)
        {
            // Reads pages from the settings manager's cached settings, casting matches to DFAPage
            // before taking the first.
            var dfaPage = _settingsManager.Cached.AppPages.Where(y => y.Id == pageId)
                .Cast<DFAPage>().FirstOrDefault();

            // Checked before permissions: an unknown page id or disabled user access ends here.
            if (dfaPage == null || !dfaPage.ControlPanelSettings.UserEnabled)
            {
                throw new System.UnauthorizedAccessException();
            }

            // Granting the view operation is the only way to return normally; otherwise the next
            // line throws.
            if (_authz.Authorize(_user, FormsResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                return;
            }

            throw new System.UnauthorizedAccessException();
        }

        #endregion
    }
}
