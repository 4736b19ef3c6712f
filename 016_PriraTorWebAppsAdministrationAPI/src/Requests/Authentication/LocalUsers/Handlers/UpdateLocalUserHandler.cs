/*
 * Updates a stored local user account and applies password rules. The nested handler finds the
 * user in the cached local-user list by its original name and rejects a rename that collides with
 * an existing name. It optionally encrypts a new password, overwrites the name, email and display
 * name, and then saves. A rename also creates a local user profile under the new name.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Text.RegularExpressions;
    using PriraTor.WebApps.Administration.Infrastructure;
    using PriraTor.WebApps.Encryption;
    using MediatR;
    using PriraTor.WebApps.Administration.Infrastructure.Models;
    using PriraTor.WebApps.Account.Profile;

    public static class UpdateLocalUserHandler
    {
        /// <summary>
        /// Returns true or throws an exception carrying a message for the user. Checks run in
        /// order: user name or email inside the password, then length, then character classes. Once
        /// the length is met, "Garden42" scores 3 (upper, lower, digit) and passes, while
        /// "garden42" scores 2 and throws.
        /// </summary>
        public static bool IsValidComplexPassword(string password, LocalUser localUser, SettingsModel settings)
        {
            var numberRegex = new Regex("[0-9]+");
            var uppercaseRegex = new Regex("[A-Z]+");
            var minCharsRegex = getMinCharsRegex(settings);
            var lowercaseRegex = new Regex("[a-z]+");
            var specialCharactersRegex = new Regex("[!@#$%^&*()_+=\\[{\\]};:<>|./?,-]");

            // Case-insensitive substring test: for user name "admin", the password "MyAdmin!9" is
            // rejected.
            if (password.ToLower().Contains(localUser.UserName.ToLower())
                || password.ToLower().Contains(localUser.EmailAddress.ToLower()))
            {
                throw new Exception("The new password cannot contain the user name or email address");
            }

            if (!minCharsRegex.IsMatch(password))
            {
                throw new Exception($"The new password must be at least {settings.AuthenticationSettings.MinimumPasswordLength} characters long");
            }

            var passwordComplexity = 0;
            if (uppercaseRegex.IsMatch(password))
            {
                passwordComplexity++;
            }
            if (lowercaseRegex.IsMatch(password))
            {
                passwordComplexity++;
            }
            if (numberRegex.IsMatch(password))
            {
                passwordComplexity++;
            }
            if (specialCharactersRegex.IsMatch(password))
            {
                passwordComplexity++;
            }

            if (passwordComplexity < 3)
            {
                throw new Exception("The new password must contain 3 of the following: an upper case character, a lower case character, a number, a symbol");
            }
            return true;
        }

        /// <summary>
        /// Builds ".{n,n}" from the configured minimum. IsMatch looks for any n consecutive
        /// non-newline characters, so a longer password also matches. A minimum of 0 gives
        /// ".{0,0}", which matches the empty string, so every password passes.
        /// </summary>
        private static Regex getMinCharsRegex(SettingsModel settings)
        {
            return new Regex(".{" + settings.AuthenticationSettings.MinimumPasswordLength.ToString() + ","
                                     + settings.AuthenticationSettings.MinimumPasswordLength.ToString() + "}");
        }

        public class Handler : IRequestHandler<UpdateLocalUserRequest, LocalUser>
        {
            private readonly SettingsManager _settingsManager;
            private readonly IEncryptionHelper _encryptionHelper;
            private readonly IProfileService _profileService;

            public Handler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, IProfileService profileService)
            {
                _encryptionHelper = encryptionHelper;
                _settingsManager = settingsManager;
                _profileService = profileService;
            }

            public async Task<LocalUser> Handle(UpdateLocalUserRequest request, CancellationToken cancellationToken)
            {
                // This lookup on the original name is case-sensitive, but the collision check
                // below ignores case.
                var userToUpdate = _settingsManager.Cached.LocalUsersSettings.Users.FirstOrDefault(u => u.UserName == request.OriginalUserName);
                if (userToUpdate == null)
                {
                    throw new Exception($"Username {request.UpdateUser.UserName} does not exists");
                }

                // Changing only the letter case, for example "admin" to "Admin", is rejected,
                // because the user's own entry matches case-insensitively.
                if (request.UpdateUser.UserName != request.OriginalUserName)
                {
                    if (_settingsManager.Cached.LocalUsersSettings.Users.Any(u => string.Equals(u.UserName, request.UpdateUser.UserName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        throw new Exception($"Username {request.UpdateUser.UserName} already in use");
                    }
                }


                // NewPassword takes priority over a password on the submitted user. When both are
                // empty, the stored encrypted password is kept.
                if (!string.IsNullOrEmpty(request.NewPassword))
                {
                    userToUpdate.Password = updateLocalUserPassword(userToUpdate, request.NewPassword);
                }
                else if (!string.IsNullOrEmpty(request.UpdateUser.Password))
                {
                    userToUpdate.Password = updateLocalUserPassword(userToUpdate, request.UpdateUser.Password);
                }

                // Fields are written only after every check and the encryption have succeeded, so
                // a rejected password leaves the cached user unchanged.
                userToUpdate.UserName = request.UpdateUser.UserName;
                userToUpdate.EmailAddress = request.UpdateUser.EmailAddress;
                // A null display name falls back to the user name, but an empty string is kept as
                // it is.
                userToUpdate.DisplayName = request.UpdateUser.DisplayName ?? request.UpdateUser.UserName;

                await _settingsManager.Save(true);

                if (request.UpdateUser.UserName != request.OriginalUserName)
                {
                    // This call passes the request's display name, which may be null, rather than
                    // the fallback stored above.
                    await _profileService.CreateLocalUserProfile(request.UpdateUser.UserName,
                        request.UpdateUser.EmailAddress, request.UpdateUser.DisplayName);
                }

                return new LocalUser()
                {
                    EmailAddress = request.UpdateUser.EmailAddress,
                    UserName = request.UpdateUser.UserName,
                    Password = "",
                    DisplayName = request.UpdateUser.DisplayName ?? request.UpdateUser.UserName
                };
            }

            /// <summary>
            /// Runs the complexity check first when enforcement is on. A failed check reaches the
            /// caller as the exception from IsValidComplexPassword.
            /// </summary>
            private string updateLocalUserPassword(LocalUser userToUpdate, string newPassword)
            {
                //If Enforce Password Complexity Enabled
                if (_settingsManager.Cached.AuthenticationSettings.EnforcePasswordComplexity)
                {
                    if (IsValidComplexPassword(newPassword, userToUpdate, _settingsManager.Cached))
                    {
                        return _encryptionHelper.Encrypt(newPassword);
                    }

                    throw new Exception("The new password does not meet the security requirements.");
                }

                return _encryptionHelper.Encrypt(newPassword);
            }
        }
    }
}
