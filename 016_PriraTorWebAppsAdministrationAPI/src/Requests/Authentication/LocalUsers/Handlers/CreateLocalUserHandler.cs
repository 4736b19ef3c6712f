/*
 * Creates one local user. The username is rejected if it already exists, ignoring case. The
 * password is encrypted after an optional complexity check. The user is appended to the cached
 * settings and saved, and then a profile and default user-defined profile data are created for the
 * username. The caller gets back a copy carrying only the email, the username and an empty
 * password.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers
{
    public static class CreateLocalUserHandler
    {
        public class Handler : IRequestHandler<CreateLocalUserRequest, LocalUser>
        {
            private readonly SettingsManager _settingsManager;
            private readonly IEncryptionHelper _encryptionHelper;
            private readonly IProfileService _profileService;
            private readonly IProfileUserDefinedService _profileUserDefinedService;

            public Handler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, IProfileService profileService, IProfileUserDefinedService profileUserDefinedService)
            {
                _encryptionHelper = encryptionHelper;
                _profileService = profileService;
                _profileUserDefinedService = profileUserDefinedService;
                _settingsManager = settingsManager;
            }

            public async Task<LocalUser> Handle(CreateLocalUserRequest request, CancellationToken cancellationToken)
            {
                // The comparison ignores case under the invariant culture, so "Admin" and "admin"
                // count as the same user.
                if (_settingsManager.Cached.LocalUsersSettings.Users.Any(u => string.Equals(u.UserName, request.NewUser.UserName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    throw new Exception($"Username {request.NewUser.UserName} already exists");
                }

                var localUser = new LocalUser
                {
                    EmailAddress = request.NewUser.EmailAddress,
                    UserName = request.NewUser.UserName,
                    Password = request.NewUser.Password,
                    DisplayName = request.NewUser.DisplayName
                };

                // The plain password is replaced by its encrypted form before the user enters the
                // cached list, so only the encrypted value is stored.
                localUser.Password = createLocalUserPassword(localUser, localUser.Password);

                _settingsManager.Cached.LocalUsersSettings.Users.Add(localUser);

                // Settings are saved before the profile calls. If profile creation throws
                // afterwards, the saved user remains.
                await _settingsManager.Save(true);

                await _profileService.CreateLocalUserProfile(request.NewUser.UserName, request.NewUser.EmailAddress,
                    request.NewUser.DisplayName);

                await _profileUserDefinedService.PopulateDefault(request.NewUser.UserName);

                // DisplayName is not copied and Password is emptied, so callers such as the CSV
                // import never see the password.
                return new LocalUser
                {
                    EmailAddress = localUser.EmailAddress,
                    UserName = localUser.UserName,
                    Password = ""
                };
            }

            /// <summary>
            /// When enforcement is on, IsValidComplexPassword from UpdateLocalUserHandler checks
            /// the password against the cached settings and a failure throws. When enforcement is
            /// off, any password is encrypted as given.
            /// </summary>
            private string createLocalUserPassword(LocalUser userToUpdate, string newPassword) {

				if (_settingsManager.Cached.AuthenticationSettings.EnforcePasswordComplexity) {
                    if (UpdateLocalUserHandler.IsValidComplexPassword(newPassword, userToUpdate, _settingsManager.Cached)) {
                        return _encryptionHelper.Encrypt(newPassword);
                    } else {
						throw new Exception("The new password does not meet the security requirements.");
					}
				} else {
					return _encryptionHelper.Encrypt(newPassword);
				}
			}
        }
    }
}
