/*
 * Changes the signed-in user's password after checking the current one. The caller's claims are
 * read from the HTTP context at construction and decide the path. If the name identifier is the
 * admin name, the encrypted admin password in general settings is updated and the settings are
 * saved. Anyone else must be using the Local authentication provider and is looked up in the
 * cached local-user list, and the update is forwarded through the mediator as an
 * UpdateLocalUserRequest. Every failed check throws a plain Exception.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Account.API.Requests.Handlers
{
    public class ChangeLocalUserPasswordHandler : IRequestHandler<ChangeLocalUserPasswordRequest>
    {
        private const string AdminUsername = "admin";
        private readonly ClaimsPrincipal _user;
        private readonly IMediator _mediator;
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;

        public ChangeLocalUserPasswordHandler(
            IHttpContextAccessor contextAccessor,
            IMediator mediator,
            SettingsManager settingsManager,
            IEncryptionHelper encryptionHelper
        )
        {
            _encryptionHelper = encryptionHelper;
            _settingsManager = settingsManager;
            _mediator = mediator;
            // The user is read only once, here, so this handler only works when it is resolved
            // inside a request where HttpContext is set.
            _user = contextAccessor.HttpContext.User;
        }

        public async Task<Unit> Handle(ChangeLocalUserPasswordRequest message, CancellationToken cancellationToken)
        {
            // The admin branch returns early, so the Local-provider check below does not apply to
            // it.
            if (_user.HasClaim(ClaimTypes.NameIdentifier, AdminUsername))
            {
                await updateAdminUser(message);
                return Unit.Value;
            }

            if (_settingsManager.Cached.AuthenticationSettings.Provider !=
                AuthenticationSettings.AuthenticationProviders.Local)
                throw new Exception("NORVETRA Not configured to use Local Users");

            // Both passwords must be non-empty; null and empty strings are rejected alike.
            if (string.IsNullOrEmpty(message.Request.NewPassword) ||
                string.IsNullOrEmpty(message.Request.CurrentPassword))
                throw new Exception("You must enter a new password");

            var idClaim = _user.FindFirst(ClaimTypes.NameIdentifier);
            // Exact, case-sensitive match of the stored user name against the identifier claim
            // value.
            var localUser = _settingsManager.Cached.LocalUsersSettings.Users.FirstOrDefault(u => u.UserName == idClaim.Value);

            // An unknown user and a wrong current password raise the same error. On success, the
            // existing user, its unchanged name and the new password are handed to the local-user
            // update request.
            if (localUser != null && _encryptionHelper.Decrypt(localUser.Password) == message.Request.CurrentPassword)
            {
                await _mediator.Send(new Administration.API.Requests.Authentication.LocalUsers.UpdateLocalUserRequest(
                    localUser,
                    localUser.UserName,
                    message.Request.NewPassword
                ),
                    cancellationToken);
            }
            else
                throw new Exception("Current password is incorrect");

            return Unit.Value;
        }

        private async Task updateAdminUser(ChangeLocalUserPasswordRequest message)
        {
            // The stored admin password is kept encrypted, so it is decrypted before it is
            // compared with the supplied current password.
            if (_encryptionHelper.Decrypt(_settingsManager.Cached.GeneralSettings.AdminPassword) == message.Request.CurrentPassword)
            {
                // When complexity is enforced, a temporary LocalUser named admin is built only so
                // that the shared local-user complexity check can be run against it.
                if (_settingsManager.Cached.AuthenticationSettings.EnforcePasswordComplexity)
                {
                    var user = new LocalUser()
                    {
                        EmailAddress = "admin@localhost.com",
                        UserName = AdminUsername
                    };

                    if (Administration.API.Requests.Authentication.LocalUsers.Handlers.UpdateLocalUserHandler
                            .IsValidComplexPassword(message.Request.NewPassword, user))
                    {
                        // The cached settings are changed first and then persisted by Save.
                        _settingsManager.Cached.GeneralSettings.AdminPassword = _encryptionHelper.Encrypt(message.Request.NewPassword);
                        await _settingsManager.Save();
                    }
                }
                else
                {
                    _settingsManager.Cached.GeneralSettings.AdminPassword = _encryptionHelper.Encrypt(message.Request.NewPassword);
                    await _settingsManager.Save();
                }
            }
            else
                throw new Exception("Current password is incorrect");
        }
    }
}
