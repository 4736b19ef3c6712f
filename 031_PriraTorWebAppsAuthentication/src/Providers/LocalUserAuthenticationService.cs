/*
 * Authenticates users and groups kept in the local settings model rather than an external
 * directory. Each public entry point first asks the base class and only falls back to local data
 * when the base gives no answer. MapAuthenticatedUser turns an incoming principal into one issued
 * by this service, TryValidateUser checks a username and password against stored encrypted
 * passwords, and both build their result through getAuthenticatedUser. That method derives role
 * claims from group membership and adds an administrator role claim that depends on the admin
 * permission service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;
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
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Authentication.Providers
{
    public class LocalUserAuthenticationService : AuthenticationServiceBase
    {
        /// <summary>
        /// Used both to recognise the global admin login and to route searches for this id to the
        /// base class.
        /// </summary>
        private const string GlobalAdminUsername = "admin";
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly IAdminPermissionService _adminPermissionService;

        public LocalUserAuthenticationService(
            SettingsModel settingsManager,
            IEncryptionHelper encryptionHelper,
            ILogger<LocalUserAuthenticationService> logger,
            IProfileService profileService,
            IAdminPermissionService adminPermissionService
            ) : base(settingsManager, encryptionHelper, profileService, adminPermissionService)
        {
            _encryptionHelper = encryptionHelper;
            Logger = logger;
            _adminPermissionService = adminPermissionService;
        }

        /// <summary>
        /// Returns null when no local user settings exist; callers enumerate it without a null
        /// check.
        /// </summary>
        private IEnumerable<LocalGroup> getGroups()
        {
            return Settings.LocalUsersSettings?.Groups;
        }

        private IEnumerable<LocalUser> getUsers()
        {
            return Settings.LocalUsersSettings?.Users;
        }

        /// <summary>
        /// Accepts only authenticated Forms or API principals; anything else unauthenticated, or
        /// already issued by this service, passes through unchanged.
        /// </summary>
        public override async Task<ClaimsPrincipal> MapAuthenticatedUser(IPrincipal user)
        {
            // The base class gets the first chance; any non-null principal it returns wins.
            ClaimsPrincipal mappedUser = await base.MapAuthenticatedUser(user);
            if (mappedUser != null)
            {
                return mappedUser;
            }

            // Matches only a non-null ClaimsPrincipal, binding it to principal for the checks
            // below.
            if (!(user as ClaimsPrincipal is { } principal)) // authentication service requires a ticket to return a mapped user
            {
                throw new System.InvalidOperationException("Authentication requires a claim principal to continue");
            }
            
            if (true != principal.Identity.IsAuthenticated)
            {
                return principal;
            }

            // A principal already carrying this service's authentication type has been mapped
            // before, so it is returned as is.
            if (principal.Identity.AuthenticationType == ServiceType)
            {
                return principal;
            }

            if (principal.Identity.AuthenticationType != "Forms" && principal.Identity.AuthenticationType != "http://norvetra.prirator.com.au/security/authenticationTypes/api")
            {
                throw new SecurityException($"Authentication of type {user.Identity.AuthenticationType} is not supported by current authentication provider ({GetType().FullName})");
            }

            if (!(user.Identity is ClaimsIdentity claimsIdentity))
            {
                throw new SecurityException("Current username is not a valid FormsIdentity");
            }

            // The configured admin login is handled before the local user lookup, so it needs no
            // local user entry.
            if (checkGlobalAdmin(claimsIdentity, out var superUserPrincipal))
            {
                return new ClaimsPrincipal(superUserPrincipal);
            }

            string username = claimsIdentity.Name;
            LocalUser found = getUser(username);

            if (found == null)
            {
                throw new SecurityException("User could not be found");
            }

            return getAuthenticatedUser(found);
        }

        /// <summary>
        /// Succeeds only when the identity is authenticated, an admin password is configured and
        /// the name equals the global admin username exactly.
        /// </summary>
        private bool checkGlobalAdmin (IIdentity forms, out ClaimsPrincipal principal)
        {
            principal = null;

            if (!forms.IsAuthenticated)
                return false;

            // only allow global admin user if admin user has been configured
            if (Settings.GeneralSettings.AdminPassword == null)
            {
                return false;
            }

            if (forms.Name != GlobalAdminUsername)
            {
                return false;
            }

            principal = GlobalAdmin.Create(ServiceType);
            return true;
        }

        private LocalUser getUser(string username)
        {
            // Exact, case-sensitive match; two users with the same name make SingleOrDefault throw
            // instead of returning one.
            return getUsers().SingleOrDefault(u => u.UserName == username);
        }

        public override IEnumerable<GroupSummary> GetGroups()
        {
            return from g in getGroups() select new GroupSummary() { Name = g.Name, ServiceType = ServiceType };
        }

        public override IEnumerable<UserSummary> GetUsers(IUserSearchFilter filter)
        {
            // For the global admin id, the base class's results are used when it finds any;
            // otherwise the local search runs as for any other id.
            if (filter.Id == GlobalAdminUsername)
            {
                var globalAdmins = base.GetUsers(filter);
                if (globalAdmins.Any())
                {
                    return globalAdmins;
                }
            }

            // The iterator is lazy, so Take stops the scan once 50 matches are produced.
            return getFiltererdUsers(filter).Take(50);
        }

        /// <summary>
        /// Each criterion is skipped when blank; a user is yielded only after passing every
        /// non-blank one.
        /// </summary>
        private IEnumerable<UserSummary> getFiltererdUsers(IUserSearchFilter filter)
        {
            foreach (var user in Settings.LocalUsersSettings.Users)
            {
                // Id and Name are case-sensitive substring tests on UserName, and a user with a
                // null UserName is not excluded by them.
                if (!filter.Id.IsNullOrWhitespace() && user.UserName != null && !user.UserName.Contains(filter.Id))
                {
                    continue;
                }

                if (!filter.Name.IsNullOrWhitespace() && user.UserName != null && !user.UserName.Contains(filter.Name))
                {
                    continue;
                }

                // Email must equal the filter exactly, unless the user has no email.
                if (!filter.Email.IsNullOrWhitespace() && user.EmailAddress != null && user.EmailAddress != filter.Email)
                {
                    continue;
                }

                // Term matches case-insensitively in either email or username; for example term
                // "Bob" matches "bob@host".
                if (!filter.Term.IsNullOrWhitespace() 
                    && !((user.EmailAddress != null && user.EmailAddress.ToLower().Contains(filter.Term.ToLower())) 
                    || (user.UserName != null && user.UserName.ToLower().Contains(filter.Term.ToLower()))))
                {
                    continue;
                }

                // Role matches groups whose name contains it, and the user must be listed exactly
                // in one of those groups' members.
                if (!filter.Role.IsNullOrWhitespace() && !getGroups().Where(n => n.Name.Contains(filter.Role)).Any(g => user.UserName != null && g.Members.Contains(user.UserName)))
                {
                    continue;
                }

                yield return createUser(user);
            }
        }

        private static UserSummary createUser(LocalUser u)
        {
            return new UserSummary() { DisplayName = u.UserName, Email = u.EmailAddress, Id = u.UserName, ServiceType = "http://norvetra.prirator.com.au/security/authenticationTypes/local" };
        }

        protected override ILogger Logger { get; }
        public override string ServiceType => "http://norvetra.prirator.com.au/security/authenticationTypes/local";
        public override bool TryValidateUser(string username, string password, out ClaimsPrincipal principal)
        {
            principal = null;

            if (base.TryValidateUser(username, password, out principal))
            {
                return true;
            }

            // Usernames are matched ignoring case; if that finds several, for example "Ann" and
            // "ann", only an exact-case match is accepted.
            var allMatch = getUsers().Where(u => string.Equals(u.UserName, username, System.StringComparison.InvariantCultureIgnoreCase)).ToList();
            LocalUser localUser = null;
            if (allMatch.Count > 1)
            {
                localUser = allMatch.FirstOrDefault(u => u.UserName == username);
                if (localUser == null) return false;
            }
            else
            {
                if (!allMatch.Any())
                {
                    Logger.LogDebug("Username {username} not found. Login unsuccessful");
                    return false;
                }
                localUser = allMatch.First();
            }

            // Stored passwords are decrypted and compared with the supplied plaintext using
            // ordinal string equality.
            if (_encryptionHelper.Decrypt(localUser.Password) != password)
            {
                Logger.LogDebug("Username {username} password not matched. Login unsuccessful");
                return false;
            }

            principal = getAuthenticatedUser(localUser);
            Logger.LogDebug("Username {username} successfully logged in. Returning user to caller", username);
            return true;
        }
        public override bool CanQuery => true;
        public override bool CanSyncGroups => false;
        public override bool CanConfigureGroupSync => false;
        public override bool HasReadableUserIds => true;

        /// <summary>
        /// Name shows DisplayName, falling back to UserName, while NameIdentifier, set as the
        /// identity's name claim type, always holds UserName.
        /// </summary>
        private ClaimsPrincipal getAuthenticatedUser(LocalUser user)
        {
            var claims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, user.DisplayName ?? user.UserName),
                new Claim(ClaimTypes.NameIdentifier, user.UserName),
                new Claim(ClaimTypes.Email, user.EmailAddress ?? string.Empty)
            };

            // Adds one role claim per local group whose members include the exact username.
            claims.AddRange(getGroups().Where(g => g.Members.Any(m => m == user.UserName)).Select(g => new Claim(ClaimTypes.Role, g.Name)));

            // A provisional principal is built only so the admin permission service can judge the
            // group roles.
            var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, ServiceType, ClaimTypes.NameIdentifier, ClaimTypes.Role));

            // The admin role claim goes into the shared claims list, so the final identity below
            // carries it while the provisional one does not.
            if (_adminPermissionService.IsOtherAdmin(principal))
            {
                if (_adminPermissionService.CanOnlyEditOwner(principal))
                {
                    claims.Add(new Claim(ClaimTypes.Role, "http://norvetra.prirator.com.au/security/roles/administratorEditOwner"));
                }
                else
                {
                    claims.Add(new Claim(ClaimTypes.Role, "http://norvetra.prirator.com.au/security/roles/administrator"));
                }
            }

            return new ClaimsPrincipal(new ClaimsIdentity(claims, ServiceType, ClaimTypes.NameIdentifier, ClaimTypes.Role));
        }

        /// <summary>
        /// Nothing to synchronise, consistent with CanSyncGroups being false.
        /// </summary>
        public override Task SyncGroups(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
