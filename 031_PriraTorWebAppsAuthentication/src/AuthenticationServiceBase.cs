using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Encryption;

namespace PriraTor.WebApps.Authentication
{
    /// <summary>
    /// What every sign-in provider shares: the built-in "admin" user, which exists only while
    /// GeneralSettings.AdminPassword is set and signs in with that (decrypted) password, and the
    /// admin checks. The providers (local users, Active Directory, Azure AD) add their own users.
    /// </summary>
    public abstract class AuthenticationServiceBase : IAuthenticationService
    {
        protected const string GlobalAdminUserName = GlobalAdmin.UserName;

        private readonly IEncryptionHelper _encryptionHelper;
        private readonly IProfileService _profileService;
        private readonly IAdminPermissionService _adminPermissionService;

        protected AuthenticationServiceBase(SettingsModel settings, IEncryptionHelper encryptionHelper,
            IProfileService profileService, IAdminPermissionService adminPermissionService)
        {
            Settings = settings;
            _encryptionHelper = encryptionHelper;
            _profileService = profileService;
            _adminPermissionService = adminPermissionService;
        }

        /// <summary>
        /// The settings the service was built with.
        /// </summary>
        protected SettingsModel Settings { get; }

        protected abstract ILogger Logger { get; }

        public abstract string ServiceType { get; }

        public abstract bool CanQuery { get; }

        public abstract bool HasReadableUserIds { get; }

        public abstract bool CanSyncGroups { get; }

        public abstract bool CanConfigureGroupSync { get; }

        public abstract IEnumerable<GroupSummary> GetGroups();

        public abstract Task SyncGroups(CancellationToken cancellationToken);

        private bool globalAdminEnabled => !string.IsNullOrEmpty(Settings?.GeneralSettings?.AdminPassword);

        /// <summary>
        /// Returns the principal unchanged when it is the built-in admin this service issued;
        /// null otherwise, so the provider maps the user itself.
        /// </summary>
        public virtual Task<ClaimsPrincipal> MapAuthenticatedUser(IPrincipal user)
        {
            if (globalAdminEnabled
                && user is ClaimsPrincipal principal
                && principal.Identity is { IsAuthenticated: true } identity
                && identity.AuthenticationType == ServiceType
                && identity.Name == GlobalAdminUserName
                && principal.IsInRole(GlobalAdmin.AdministratorRole))
            {
                return Task.FromResult(principal);
            }

            return Task.FromResult<ClaimsPrincipal>(null);
        }

        /// <summary>
        /// Lists the built-in admin when the filter asks for id "admin" and the admin is enabled;
        /// nothing otherwise.
        /// </summary>
        public virtual IEnumerable<UserSummary> GetUsers(IUserSearchFilter filter)
        {
            if (filter?.Id == GlobalAdminUserName && globalAdminEnabled)
            {
                return new[]
                {
                    new UserSummary
                    {
                        Id = GlobalAdminUserName,
                        DisplayName = GlobalAdminUserName,
                        ServiceType = ServiceType,
                        Roles = new[] { GlobalAdmin.AdministratorRole }
                    }
                };
            }

            return Enumerable.Empty<UserSummary>();
        }

        /// <summary>
        /// Signs in the built-in admin: user name "admin" and the decrypted
        /// GeneralSettings.AdminPassword. Any other user is left to the provider.
        /// </summary>
        public virtual bool TryValidateUser(string username, string password, out ClaimsPrincipal user)
        {
            user = null;

            if (!globalAdminEnabled || username != GlobalAdminUserName || password == null)
            {
                return false;
            }

            if (_encryptionHelper.Decrypt(Settings.GeneralSettings.AdminPassword) != password)
            {
                Logger?.LogDebug("Built-in admin password not matched. Login unsuccessful");
                return false;
            }

            user = GlobalAdmin.Create(ServiceType);
            return true;
        }

        /// <summary>
        /// Creates or refreshes the user's profile from the signed-in principal.
        /// </summary>
        public virtual async Task UserLoggedIn(ClaimsPrincipal user)
        {
            if (user?.Identity?.IsAuthenticated == true)
            {
                await _profileService.CreateOrUpdate(user);
            }
        }

        public virtual bool UserIsAdmin(IPrincipal user)
        {
            if (user == null)
            {
                return false;
            }

            return user.IsInRole(GlobalAdmin.AdministratorRole) || _adminPermissionService.IsOtherAdmin(user);
        }

        public virtual bool CanOnlyEditOwner(IPrincipal user) =>
            user != null && _adminPermissionService.CanOnlyEditOwner(user);
    }
}
