/*
 * Changes the signed-in user's own password, and the NameIdentifier claim decides which of two
 * paths it takes. A caller whose claim equals "admin" is checked against the encrypted admin
 * password in the cached general settings. The new admin password is then encrypted back into
 * those settings and saved. Any other caller must be a local user under the LocalUsers provider:
 * their stored password is decrypted and compared, and the change is passed on through the
 * mediator as an UpdateLocalUserRequest. A wrong current password throws on both paths.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers;
using MediatR;
using PriraTor.WebApps.Util;
using Microsoft.AspNetCore.Http;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers;

namespace PriraTor.WebApps.Account.API.Requests.Account.Handlers
{
    public class ChangeLocalUserPasswordHandler : IRequestHandler<ChangeLocalUserPasswordRequest>
    {
        /// <summary>
        /// The principal is read from the HTTP context when the handler is built, so every check in
        /// Handle uses the caller of the request that created this instance.
        /// </summary>
        private readonly System.Security.Claims.ClaimsPrincipal _user;

        private readonly IMediator _mediator;
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        /// <summary>
        /// Claim value that marks the built-in admin account; it is also the user name of the
        /// LocalUser built for the complexity check.
        /// </summary>
        private const string AdminUsername = "admin";

        public ChangeLocalUserPasswordHandler(IHttpContextAccessor contextAccessor, IMediator mediator,
            SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
        {
            _encryptionHelper = encryptionHelper;
            _settingsManager = settingsManager;
            _mediator = mediator;
            _user = contextAccessor.HttpContext.User;
        }

        public async Task Handle(ChangeLocalUserPasswordRequest message, CancellationToken cancellationToken)
        {
            // Only an exact match of NameIdentifier with "admin" goes to the admin password kept
            // in settings; any other identity goes through the local users list.
            switch (_user.HasClaim(System.Security.Claims.ClaimTypes.NameIdentifier, AdminUsername)) 
            {
                case true:
                    await updateAdminUser(message);
                    break;

                default:
                    {
                        // Checked first on the non-admin path, so under any other provider the
                        // call fails before either password is looked at.
                        if (_settingsManager.Cached.AuthenticationSettings.Provider !=
                            AuthenticationSettings.AuthenticationProviders.LocalUsers)
                        {
                            throw new Exception("NORVETRA Not configured to use Local Users");
                        }

                        // Both fields must be non-empty, although the message mentions only the
                        // new password.
                        if (string.IsNullOrEmpty(message.Request.NewPassword) ||
                            string.IsNullOrEmpty(message.Request.CurrentPassword))
                        {
                            throw new Exception("You must enter a new password");

                        }

                        var idClaim = _user.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier);

                        // Matched against UserName with ordinary case-sensitive string equality,
                        // so a user named "Bob" does not match a claim value of "bob".
                        var localUser = _settingsManager.Cached.LocalUsersSettings.Users.FirstOrDefault(u => u.UserName == idClaim.Value); //username instead of email now.

                        // Stored passwords are encrypted, so the stored one is decrypted and
                        // compared in plain form. A missing user and a wrong password throw the
                        // same exception. Any rules on the new password are left to the
                        // UpdateLocalUserRequest handler.
                        if (localUser != null && _encryptionHelper.Decrypt(localUser.Password) == message.Request.CurrentPassword)
                            await _mediator.Send(new UpdateLocalUserRequest(localUser, localUser.UserName, message.Request.NewPassword), cancellationToken);
                        else
                        {
                            throw new Exception("Current password is incorrect");
                        }

                        break;
                    }
            }

        }

        /// <summary>
        /// Checks the current admin password first, then encrypts the new one into the cached
        /// general settings and saves them.
        /// </summary>
        private async Task updateAdminUser(ChangeLocalUserPasswordRequest message)
        {
            if (_encryptionHelper.Decrypt(_settingsManager.Cached.GeneralSettings.AdminPassword) == message.Request.CurrentPassword)
            {
                // This LocalUser is built only to give the shared complexity check a user to test
                // the new password against.
                var localUser = new LocalUser() { EmailAddress = "admin@localhost.com", UserName = AdminUsername };

                if (_settingsManager.Cached.AuthenticationSettings.EnforcePasswordComplexity)
                {
                    if (UpdateLocalUserHandler.IsValidComplexPassword(
                            message.Request.NewPassword, localUser, _settingsManager.Cached))
                    {
                        // The cached settings object is written before Save, so Save persists what
                        // is cached.
                        _settingsManager.Cached.GeneralSettings.AdminPassword = _encryptionHelper.Encrypt(message.Request.NewPassword);
                        await _settingsManager.Save(true);

                    }
                }
                else
                {
                    _settingsManager.Cached.GeneralSettings.AdminPassword = _encryptionHelper.Encrypt(message.Request.NewPassword);
                    await _settingsManager.Save(true);
                }
              
            }
            else
            {
                throw new Exception("Current password is incorrect");
            }
        }
    }
}
