/*
 * Copies a form that belongs to the current user into the session service and returns the Guid
 * that service gives back. Handle first runs guard: the permission service must grant the view
 * operation on the page's forms resource, and then guardPage requires the page to be a DFA page
 * whose control panel settings enable user access. Only after both pass does it read the form row
 * by id and owner from the read context, confirm that form storage holds the form for this page,
 * and hand the form id to the session service.
 */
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
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Forms.API.UserManagement.Handlers
{
    public class CloneUserFormRequestHandler : IRequestHandler<CloneUserFormRequest, Guid>
    {
        private readonly IPermissionsService _authz;
        /// <summary>
        /// The caller: its user id and email decide ownership, and its permissions are checked in
        /// guard.
        /// </summary>
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;
        private readonly IFormStorageRepository _formStorageRepository;
        private readonly FormsReadContext _readContext;
        private readonly ISessionService _sessionService;

        public CloneUserFormRequestHandler(IPermissionsService authz,
            IPrincipal user,
            SettingsModel settingsModel,
            FormsReadContext readContext,
            IFormStorageRepository formStorageRepository,
            ISessionService sessionService)
        {
            _authz = authz;
            _user = user;
            _settingsModel = settingsModel;
            _readContext = readContext;
            _formStorageRepository = formStorageRepository;
            _sessionService = sessionService;
        }

        public async Task<Guid> Handle(CloneUserFormRequest request, CancellationToken cancellationToken)
        {
            guard(request);
            // Both the user id and the email are read because the ownership filter below accepts a
            // match on either.
            var username = IdentityHelper.GetUserId(_user);
            var userEmail = IdentityHelper.GetEmail(_user);
            // A form counts as the caller's when its UserId equals the caller's id or its Email
            // equals the caller's email, so a form with the right email but another UserId still
            // matches.
            var formToCopy = await _readContext.Forms.Where(y => y.Id == request.FormId && (y.UserId == username || y.Email == userEmail)).FirstOrDefaultAsync();

            // The same exception covers a missing form id and a form owned by someone else, so the
            // two cases cannot be told apart from outside.
            if (formToCopy == null)
            {
                throw new KeyNotFoundException("Unable to find form which belongs to the current user");
            }

            // The database row alone is not enough; the form must also be present in form storage
            // under this page id, otherwise KeyNotFoundException is thrown.
            var storedForm = await _formStorageRepository.GetForm(formToCopy.Id, request.PageId, cancellationToken);
            if (storedForm == null)
            {
                throw new KeyNotFoundException("Unable to find stored form");
            }

            // The final argument passes true to CreateFromForm, and the Guid it returns becomes
            // the handler's result.
            return await _sessionService.CreateFromForm(formToCopy.Id, request.PageId, cancellationToken, true);
        }


        #region Guards

        private void guardPage(CloneUserFormRequest request)
        {
            // Finds the page in the application settings by id; matching entries are cast to
            // DFAPage before the first one is taken.
            var dfaPage = _settingsModel.AppPages.Where(y => y.Id == request.PageId)
                .Cast<DFAPage>().FirstOrDefault();

            // An unknown page id and a page whose control panel settings disable user access both
            // end in UnauthorizedAccessException.
            if (dfaPage == null || !dfaPage.ControlPanelSettings.UserEnabled)
            {
                throw new UnauthorizedAccessException();
            }
        }

        private void guard(CloneUserFormRequest request)
        {
            // The permission check runs before the page settings are read; a refusal becomes a 403
            // Forbidden through HttpResponseException.
            if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            guardPage(request);
        }

        #endregion
    }
}
