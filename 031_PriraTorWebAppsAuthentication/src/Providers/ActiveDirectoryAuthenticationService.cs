/*
 * Authenticates users against an Active Directory domain, maps them to claims principals and
 * mirrors directory groups into the stored user-group settings. MapAuthenticatedUser,
 * TryValidateUser and TestAuthenticationSettings each build a PrincipalContext through
 * createContext, decrypting the stored binding password except in the test path, and resolve
 * accounts through tryGetUserByIdentity. That method turns the directory entry's attributes and
 * memberOf values into claims and admin roles. GetUsers and GetGroups query the directory for
 * listings, and GetUsers builds an escaped LDAP filter. SyncGroups walks either every directory
 * group or the configured sync rules, SyncGroup merges each group and its users into
 * _settingsManager.Cached, and the settings are then saved and the indexing permission cache
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security;
using System.Security.Claims;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.AD;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication.ActiveDirectory;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace PriraTor.WebApps.Authentication.Providers
{
    /// <summary>
    /// MapAuthenticatedUser, GetUsers and TryValidateUser call the base implementation first and
    /// query the directory only when the base gives no result.
    /// </summary>
    public class ActiveDirectoryAuthenticationService : AuthenticationServiceBase
    {
        private readonly IEncryptionHelper _encryption;
        private readonly IActiveDirectoryFacade _facade;

        private readonly ILogger<ActiveDirectoryAuthenticationService> _logger;
        private readonly SettingsManager _settingsManager;
        private readonly IProfileService _profileService;
        /// <summary>
        /// Static, so every instance of the service shares it. Keys are Windows identity names and
        /// each entry expires after ten minutes, which limits profile CreateOrUpdate calls to one
        /// per name in that window.
        /// </summary>
        private static readonly MemoryCache profileCache = new MemoryCache(new MemoryCacheOptions());
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IAdminPermissionService _adminPermissionService;

        /// <summary>
        /// encryptionHelper, facade and settingsManager are required and throw
        /// ArgumentNullException when null. The logger, profile service, indexing cache and admin
        /// permission service are stored without checks.
        /// </summary>
        public ActiveDirectoryAuthenticationService(SettingsManager settingsManager,
            IEncryptionHelper encryptionHelper, IActiveDirectoryFacade facade,
            ILogger<ActiveDirectoryAuthenticationService> logger,
            IProfileService profileService,
            IIndexingPermissionCache indexingPermissionCache,
            IAdminPermissionService adminPermissionService)
            : base(settingsManager.Cached, encryptionHelper, profileService, adminPermissionService)
        {
            _encryption = encryptionHelper ?? throw new ArgumentNullException(nameof(encryptionHelper), "Encryption helper required");
            _facade = facade ?? throw new ArgumentNullException(nameof(facade), "Active directory facade required");
            _logger = logger;
            _profileService = profileService;
            _settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager), "Settings model required.");
            _indexingPermissionCache = indexingPermissionCache;
            _adminPermissionService   = adminPermissionService;
        }

        protected override ILogger Logger => _logger;

        /// <summary>
        /// Used as the authentication type of every identity built here, so MapAuthenticatedUser
        /// can recognise a principal it has already mapped and return it unchanged.
        /// </summary>
        public override string ServiceType => "http://norvetra.prirator.com.au/security/authenticationTypes/activeDirectory";

        /// <summary>
        /// Map an authenticated user to an NORVETRA user
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="SecurityException"></exception>
        public override async Task<ClaimsPrincipal> MapAuthenticatedUser(IPrincipal user)
        {
            // A non-null result from the base mapping wins, and none of the directory logic below
            // runs.
            var existingUserBase = await base.MapAuthenticatedUser(user);

            if (existingUserBase != null)
            {
                return existingUserBase;
            }

            // Only claims principals can go further, and WindowsPrincipal is one of them.
            if (user is not ClaimsPrincipal existingUser)
            {
                throw new InvalidOperationException("Unable to map provided principal");
            }

            _logger.LogDebug("Attempting to get authenticated user {username}", existingUser.Identity!.Name);
            _logger.LogDebug("Testing authentication type: " + user.Identity!.AuthenticationType);

            // The context is disposed when the method returns. Any exception from the facade
            // surfaces as AuthenticationServiceException before the switch runs, and this includes
            // anonymous principals.
            using var context = createContext(_settingsManager.Cached.AuthenticationSettings);

            // Cases are tested in order and the first match wins. A principal already of this
            // service's type is returned before the anonymous, forms/API and Windows checks.
            switch (existingUser)
            {
                // If this is already our type, return it
                case { Identity.AuthenticationType: var type } when type == ServiceType:
                    return existingUser;
                // If the user is anonymous, return it
                case { Identity.IsAuthenticated: false }:
                    return existingUser;
                // Validate the combination of the provided forms ticket principal
                case var _ when user.Identity.AuthenticationType == "Forms"
                              // allow API requests to validate forms requests
                              || user.Identity.AuthenticationType == "http://norvetra.prirator.com.au/security/authenticationTypes/api":
                {
                    // Forms and API-authenticated principals are re-resolved against the
                    // directory, or the admin shortcut applies.
                    return validateFormsUser(context, existingUser);
                }
                case WindowsPrincipal windowsPrincipal:
                {
                    // When the Windows account cannot be found in the directory, the original
                    // WindowsPrincipal is returned as is, without directory claims or roles.
                    ClaimsPrincipal principal =
                        (tryGetUserByIdentity(context, windowsPrincipal.Identity.Name, out var adUser) && adUser != null)
                            ? adUser
                            : windowsPrincipal;

                    // Try store the user if they've never logged in before
                    if (!profileCache.TryGetValue(windowsPrincipal.Identity.Name, out _))
                    {
                        // The name is cached before CreateOrUpdate runs. If the profile call
                        // throws, the name still stays cached for ten minutes and no retry happens
                        // in that window.
                        profileCache.Set(windowsPrincipal.Identity.Name, windowsPrincipal.Identity.Name,
                            TimeSpan.FromMinutes(10));
                        await _profileService.CreateOrUpdate(principal);
                    }

                    return principal;
                }
            }

            // Reached only by authenticated principals that are neither forms/API nor
            // WindowsPrincipal and whose type differs from ServiceType.
            _logger.LogWarning("Invalid identity type: {authenticationType}",
                user.Identity.AuthenticationType != null ? user.Identity.AuthenticationType : "(None)");

            throw new SecurityException(
                $"Authentication of type {user.Identity.AuthenticationType} is not supported by current authentication provider ({GetType().FullName})");
        }

        /// <summary>
        /// Order of resolution: the built-in admin when an admin password is configured, then a
        /// directory lookup by identity name, then the unchanged forms principal.
        /// </summary>
        private ClaimsPrincipal validateFormsUser(PrincipalContext context, [NotNull] ClaimsPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (user.Identity is not ClaimsIdentity claimsIdentity)
                throw new InvalidOperationException("Identity is not a valid form type");


            // Check for the admin user
            if (!string.IsNullOrEmpty(_settingsManager.Cached.GeneralSettings.AdminPassword))
            {
                // The name is read from the claim whose type matches the identity's own
                // NameClaimType, so it follows whatever name claim the ticket was issued with.
                var name = claimsIdentity.FindFirst(x => x.Type == claimsIdentity.NameClaimType)?.Value;
                if (name == "admin")
                {
                    // Returns GlobalAdmin.Create(ServiceType) without contacting the directory.
                    return GlobalAdmin.Create(ServiceType);
                }
            }

            // check if the username exists in ad
            if (tryGetUserByIdentity(context, claimsIdentity.Name, out var adUser) && adUser != null)
            {
                return adUser;
            }

            // A forms user who is not found in the directory keeps the claims from the original
            // ticket.
            return user;
        }

        /// <summary>
        /// Lists directory groups using an empty GroupPrincipal as the query filter, so every group
        /// principal under the bind location matches.
        /// </summary>
        public override IEnumerable<GroupSummary> GetGroups()
        {
            var settings = _settingsManager.Cached.AuthenticationSettings;

            var ctxt = createContext(settings.ServerAddress, settings.BindingUsername,
                _encryption.Decrypt(settings.BindingPassword), settings.BaseOU, settings.UseSsl);

            var ds = new PrincipalSearcher(new GroupPrincipal(ctxt))
            {
                QueryFilter = new GroupPrincipal(ctxt)
            };

            var ps = ds.FindAll();

            // The LINQ chain is deferred, so the directory results are filtered and mapped only
            // when the caller enumerates them. The Id prefers the GUID, then the SID, then
            // SamAccountName, which is the same key order SyncGroup uses for stored groups.
            return ps.Where(g => g.StructuralObjectClass == "group")
                .Cast<GroupPrincipal>()
                .Select(g => new GroupSummary()
                {
                    Name = g.Name,
                    Id = g.Guid?.ToString() ?? g.Sid?.Value ?? g.SamAccountName,
                    ServiceType = ServiceType
                });
        }

        /// <summary>
        ///     Get a list of users from the authentication service (if supported)
        /// </summary>
        /// <param name="filter">Query filter</param>
        /// <returns></returns>
        public override IEnumerable<UserSummary> GetUsers(IUserSearchFilter filter)
        {
            // A lookup of "admin" goes to the base first. If the base yields nothing, the code
            // falls through to an ordinary directory search for that account name.
            if (filter.Id == "admin")
            {
                var adminResult = base.GetUsers(filter);
                if (adminResult.Any())
                {
                    return adminResult;
                }
            }

            _logger.LogDebug("Searching for users with filter {@filter}", filter);

            // The term is escaped before the wildcards are added, so a user-typed '*' stays
            // literal. For example, "jo" becomes "*jo*", "a*b" becomes "*a\2ab*", and an empty
            // term becomes "*".
            var term = filter.Term.IsNullOrWhitespace() ? "*" : $"*{escapeLdapFilterValue(filter.Term)}*";

            // Restricts matches to person/user objects and adds a negated userAccountControl
            // clause. The "(&" opened here is closed by the final Append.
            var filterSb = new StringBuilder(
                "(&(objectCategory=person)(objectClass=user)" +
                "(!userAccountControl:1.2.840.113556.1.4.803:=2)");

            // queryAnd collects exact-match clauses for the fields the filter supplies. queryOr
            // collects wildcard term clauses for the mail, sAMAccountName and cn fields it leaves
            // empty.
            var queryAnd = "";
            var queryOr = "";

            if (!filter.Email.IsNullOrWhitespace())
            {
                queryAnd += $"(mail={escapeLdapFilterValue(filter.Email)})";
            }
            else
            {
                queryOr += $"(mail={term})";
            }

            if (!filter.Id.IsNullOrWhitespace())
            {
                queryAnd += $"(sAMAccountName={escapeLdapFilterValue(filter.Id)})";
            }
            else
            {
                queryOr += $"(sAMAccountName={term})";
            }

            if (!filter.Name.IsNullOrWhitespace())
            {
                queryAnd += $"(cn={escapeLdapFilterValue(filter.Name)})";
            }
            else
            {
                queryOr += $"(cn={term})";
            }

            // Role only ever narrows the search and has no OR counterpart. memberOf values in AD
            // are distinguished names, so the role must be given as a full group DN to match.
            if (!filter.Role.IsNullOrWhitespace())
            {
                queryAnd += $"(memberOf={escapeLdapFilterValue(filter.Role)})";
            }

            // When Email, Id and Name are all set, the OR group is left out entirely rather than
            // appended as an empty "(|)".
            filterSb.Append(queryAnd)
                .Append(queryOr.IsNullOrWhitespace() ? string.Empty : "(|" + queryOr + ")")
                .Append(")");

            var settings = _settingsManager.Cached.AuthenticationSettings;

            var ldapFilter = filterSb.ToString();
            var baseOu = settings.BaseOU.IsNullOrWhitespace() ? string.Empty : "/" + settings.BaseOU;

            _logger.LogDebug("Final search query: {query}", ldapFilter);

            var directory = new DirectoryEntry($"LDAP://{settings.ServerAddress}{baseOu}",
                settings.BindingUsername, _encryption.Decrypt(settings.BindingPassword));

            var ds = new DirectorySearcher(directory)
            {
                Filter = ldapFilter
            };

            // A limit of 0 means return everything: results are paged 250 at a time with no size
            // cap. Any other value becomes the server-side SizeLimit.
            if (filter.Limit == 0)
            {
                ds.PageSize = 250;
                ds.SizeLimit = 0;
            }
            else
            {
                ds.SizeLimit = filter.Limit;
            }

            // Only these attributes are fetched, so the mapping below can read nothing else.
            ds.PropertiesToLoad.AddRange(new[]
            {
                "cn", "mail", "sAMAccountName", "memberOf", "displayName"
            });

            using var results = ds.FindAll();

            _logger.LogDebug($"Search query returned {results.Count} results");

            // ToArray enumerates the result collection before the using declaration disposes it
            // when the method returns. The Select calls that follow are deferred and run over that
            // array.
            return results.Cast<SearchResult>().ToArray()
                .Select(r =>
                {
                    var ur = new UserSearchResult()
                    {
                        Email = (r.Properties.Contains("mail")
                            ? r.Properties["mail"]?[0]?.ToString()
                            : null),
                        DisplayName = r.Properties.Contains("displayName")
                            ? r.Properties["displayName"]?[0]?.ToString()
                            : r.Properties.Contains("cn")
                                ? r.Properties["cn"]?[0]?.ToString()
                                : "",
                        UserName = r.Properties["sAMAccountName"]?[0]?.ToString()
                    };

                    var groupCount = r.Properties["memberOf"].Count;

                    var groups = new List<string>();

                    for (var i = 0; i < groupCount; i++)
                    {
                        var group = (string)r.Properties["memberOf"][i]!;

                        // Each memberOf DN is cut down to its first RDN value. For
                        // "CN=Sales,OU=Groups,DC=x", '=' is found at index 2 and ',' at index 8,
                        // so Substring(3, 5) gives "Sales".
                        var equalIndex = group.IndexOf("=", 1);
                        var commaIndex = group.IndexOf(",", 1);
                        if (-1 == equalIndex)
                        {
                            return null;
                        }

                        groups.Add(group.Substring((equalIndex + 1), (commaIndex - equalIndex - 1)));
                    }

                    ur.Roles = groups;

                    return ur;
                })
                .Select(u => new UserSummary()
                {
                    DisplayName = u.DisplayName,
                    Email = u.Email,
                    Id = u.UserName,
                    ServiceType = ServiceType,
                    Roles = u.Roles.ToArray()
                });
        }

        /// <summary>
        ///     Escape a value for use inside an LDAP search filter
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>The escaped value</returns>
        private static string escapeLdapFilterValue(string? value)
        {
            // Null and empty inputs both return an empty string.
            if (string.IsNullOrEmpty(value))
            {
                return value ?? string.Empty;
            }

            var escaped = new StringBuilder(value.Length);

            // Each filter metacharacter is replaced with a backslash and its two-digit hex code,
            // for example "a(b)" becomes "a\28b\29". Every other character is copied as is.
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }

            return escaped.ToString();
        }

        public override bool TryValidateUser(string username, string password, out ClaimsPrincipal? user)
        {
            // A successful base validation short-circuits the method, and no directory connection
            // is made.
            if (base.TryValidateUser(username, password, out user))
                return true;

            var settings = _settingsManager.Cached.AuthenticationSettings;

            // Binds with the stored service account. The user's own password is checked separately
            // in validateUserInternal.
            var context = createContext(settings.ServerAddress, settings.BindingUsername,
                _encryption.Decrypt(settings.BindingPassword), settings.BaseOU, settings.UseSsl);

            return validateUserInternal(context, username, password, out user);
        }

        /// <summary>
        /// These flags tell callers that this provider supports directory queries, group sync and
        /// sync configuration, and that its user ids are readable account names.
        /// </summary>
        public override bool CanQuery => true;

        public override bool CanSyncGroups => true;
        public override bool CanConfigureGroupSync => true;
        public override bool HasReadableUserIds => true;

        /// <summary>
        ///     Validate a user against the domain of this service
        /// </summary>
        /// <param name="context"></param>
        /// <param name="username">Username to validate</param>
        /// <param name="password">User's password</param>
        /// <param name="user">Mapped user object</param>
        /// <returns>Success</returns>
        private bool validateUserInternal(PrincipalContext context, string username, string password,
            out ClaimsPrincipal? user)
        {
            // user is set to null first so the out value is defined when the credential check
            // fails.
            user = null;

            _logger.LogDebug(
                "Attempting to validate credentials for user " + username + " against server " + context?.Name);

            // The && short-circuits, so the account is looked up only after its credentials are
            // accepted. Valid credentials for an account the lookup cannot resolve still return
            // false.
            return context!.ValidateCredentials(username, password) && tryGetUserByIdentity(context, username, out user);
        }

        /// <summary>
        ///     Try obtain the system user principal from the identity store
        /// </summary>
        /// <param name="context">Current authentication context</param>
        /// <param name="username">Username to identify</param>
        /// <param name="principal">The identified principal</param>
        /// <returns>Whether or not the user was identified</returns>
        private bool tryGetUserByIdentity(PrincipalContext context, string username, out ClaimsPrincipal? principal)
        {
            _logger.LogDebug("Attempting to find user " + username + " by identity using server " +
                             context.ConnectedServer);

            // find the user
            principal = null;
            // A null result from the facade means the account was not found, and the method
            // returns false with principal left null.
            var underlyingUser = _facade.FindByIdentity(context, username);

            if (underlyingUser == null)
            {
                return false;
            }

            _logger.LogDebug("Attempting to get underlying object for user " + username + " using server " +
                             context.ConnectedServer);
            
            // The raw DirectoryEntry gives access to attributes that the principal object does not
            // expose, such as the manager and the organisational fields.
            var directoryObject = (DirectoryEntry)underlyingUser.GetUnderlyingObject();

            _logger.LogDebug("Setting up claims for user " + username);


            // Most claims fall back to an empty string, so those claim types are present even when
            // the directory attribute has no value.
            var claims =
                new List<Claim>
                {
                    new Claim(ClaimTypes.Email,
                        directoryObject.Properties["mail"].Value?.ToString() ?? string.Empty),
                    new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name",
                        directoryObject.Properties["displayName"].Value?.ToString() ?? string.Empty),
                    new Claim(ClaimTypes.NameIdentifier,
                        directoryObject.Properties["sAMAccountName"].Value.ToString() ?? string.Empty),
                    new Claim("http://norvetra.prirator.com.au/account/claims/description",
                        directoryObject.Properties["Description"]?.Value?.ToString() ?? string.Empty),
                    new Claim("http://norvetra.prirator.com.au/account/claims/title",
                        directoryObject.Properties["Title"]?.Value?.ToString() ?? string.Empty),
                    new Claim("http://norvetra.prirator.com.au/account/claims/office",
                        directoryObject.Properties["physicalDeliveryOfficeName"]?.Value?.ToString() ?? string.Empty),
                    new Claim("http://norvetra.prirator.com.au/account/claims/department",
                        directoryObject.Properties["Department"]?.Value?.ToString() ?? string.Empty),
                    new Claim("http://norvetra.prirator.com.au/account/claims/company",
                        directoryObject.Properties["Company"]?.Value?.ToString() ?? string.Empty)
                };

            // The manager attribute holds a distinguished name, which takes a second directory
            // lookup to turn into an account name. The manager claim is added only when that
            // lookup succeeds with a non-empty name.
            var managerName =
                convertDistinguishedNameToUserName(context, directoryObject.Properties["manager"].Value?.ToString());

            _logger.LogDebug("Checking if user " + username + " has a manager set");

            if (!string.IsNullOrEmpty(managerName))
            {
                claims.Add(new Claim("http://norvetra.prirator.com.au/account/claims/manager", managerName));
            }

            // NameIdentifier is the name claim type, so Identity.Name returns the sAMAccountName.
            // The authentication type is ServiceType, so a later MapAuthenticatedUser call returns
            // this principal unchanged.
            var claimsIdentity = new ClaimsIdentity(claims, ServiceType, ClaimTypes.NameIdentifier,
                ClaimsIdentity.DefaultRoleClaimType);

            _logger.LogDebug("Mapping groups that user " + username + " is a member of");

            foreach (var group in directoryObject.Properties["memberOf"])
            {
                // Replace removes every "CN=" and Split keeps the text before the first comma. For
                // example, "CN=Sales,OU=Groups,DC=x" becomes the role "Sales".
                var groupName = ((string)group).Replace("CN=", string.Empty).Split(',').First();
                claimsIdentity.AddClaim(new Claim(ClaimsIdentity.DefaultRoleClaimType, groupName));
            }

            _logger.LogDebug("Checking if " + username + " is an admin user");

            // The admin checks run after the group roles are added, so they evaluate a principal
            // that already carries those memberships. Exactly one admin role is added, and the
            // edit-owner role takes precedence over the full administrator role.
            if (_adminPermissionService.IsOtherAdmin(new ClaimsPrincipal(claimsIdentity)))
            {
                if (_adminPermissionService.CanOnlyEditOwner(new ClaimsPrincipal(claimsIdentity)))
                {
                    claimsIdentity.AddClaim(new Claim(ClaimsIdentity.DefaultRoleClaimType,
                        "http://norvetra.prirator.com.au/security/roles/administratorEditOwner"));
                }
                else
                {
                    claimsIdentity.AddClaim(new Claim(ClaimsIdentity.DefaultRoleClaimType,
                        "http://norvetra.prirator.com.au/security/roles/administrator"));
                }
            }

            _logger.LogDebug("Finished getting user " + username + " by indentity");

            principal = new ClaimsPrincipal(claimsIdentity);
            return true;
        }

        private string? convertDistinguishedNameToUserName(PrincipalContext context,
            string? distinguishedName)
        {
            _logger.LogDebug("Attempting to convert distinguished name " + distinguishedName + " to username");

            // A null or empty DN, or one the facade cannot resolve, gives null, and the caller
            // then adds no manager claim.
            if (StringExtensions.IsNullOrEmpty(distinguishedName))
                return null;

            var user = _facade.FindByIdentity(context, distinguishedName);

            if (user == null)
                return null;

            var underlying = (DirectoryEntry)user.GetUnderlyingObject();
            return underlying.Properties["sAMAccountName"].Value.ToString();
        }


        /// <summary>
        ///     Create a principal context
        /// </summary>
        /// <param name="server">Target server's network name or IP</param>
        /// <param name="username">Binding username</param>
        /// <param name="password">Binding user's password</param>
        /// <param name="baseOu">Base OU to bind within</param>
        /// <param name="useSsl">Whether or not to use SSL</param>
        /// <returns></returns>
        /// <exception cref="AuthenticationServiceException"></exception>
        private PrincipalContext createContext(string server, string username, string password, string? baseOu,
            bool useSsl)
        {
            // Any exception from the facade is wrapped in AuthenticationServiceException, with the
            // original kept as the inner exception.
            _logger.LogDebug("Attempting to create domain context to " + server + " as " + username);

            try
            {
                return _facade.CreateContext(ContextType.Domain, server, username, password,
                    baseOu.WhitespaceToNull(), useSsl);
            }
            catch (Exception e)
            {
                throw new AuthenticationServiceException("Failed to connect to authentication service.", e);
            }
        }

        /// <summary>
        ///     Create a Principal Context using settings object
        /// </summary>
        /// <param name="settings">settings object to use</param>
        /// <returns></returns>
        private PrincipalContext createContext(AuthenticationSettings settings)
        {
            _logger.LogDebug(
                "Attempting to create domain context using settings to " + settings.ServerAddress + " as " +
                settings.BindingUsername);

            return createContext(settings.ServerAddress, settings.BindingUsername,
                _encryption.Decrypt(settings.BindingPassword), settings.BaseOU, settings.UseSsl);
        }

        /// <summary>
        /// Binds with the supplied account and then validates that same account's credentials and
        /// directory lookup, so true means the account can both authenticate and be resolved. The
        /// password is used as given, not decrypted. Connection failures throw instead of returning
        /// false.
        /// </summary>
        public bool TestAuthenticationSettings(string server, string username, string password, string? baseOu = null, bool useSsl = false)
        {
            var context = createContext(server, username, password, baseOu, useSsl);

            return validateUserInternal(context, username, password, out ClaimsPrincipal? user);
        }

        /// <summary>
        /// Decision order: with no sync configuration, every group is synced. A configuration of
        /// another provider's type logs a warning and stops, a disabled sync stops, and
        /// SyncAllEnabled false runs the rule-based path instead.
        /// </summary>
        public override async Task SyncGroups(CancellationToken cancellationToken)
        {
            var authSettings = _settingsManager.Cached.AuthenticationSettings;

            if (_settingsManager.Cached.UserGroupConfiguration.SyncConfig != null)
            {
                if (_settingsManager.Cached.UserGroupConfiguration.SyncConfig is not ADSyncConfiguration ad)
                {
                    _logger.LogWarning(
                        "Invalid Config. Sync Config is configured for a different authentication provider");
                    return;
                }

                // check if sync is active
                if (!ad.SyncEnabled)
                {
                    _logger.LogInformation("Provider group sync has been disabled as per config");
                    return;
                }

                if (!ad.SyncAllEnabled)
                {
                    _logger.LogInformation("Sync all disabled, running configured rules.");
                    await SyncGroupsFromRules(ad, cancellationToken);
                    return;
                }
            }

            // Full sync: an empty GroupPrincipal query matches every group under the bind
            // location.
            var ctx = createContext(authSettings.ServerAddress, authSettings.BindingUsername,
                _encryption.Decrypt(authSettings.BindingPassword), authSettings.BaseOU, authSettings.UseSsl);

            var groupQuery = new GroupPrincipal(ctx);

            _logger.LogInformation("Syncing NORVETRA Groups with Active directory");

            using var searcher = new PrincipalSearcher(groupQuery);
            using var allPrincipals = searcher.FindAll();

            // synced groups
            var syncedGroups = new List<string>();

            foreach (var groupPrincipal in allPrincipals.OfType<GroupPrincipal>())
            {
                var k = await SyncGroup(groupPrincipal);
                syncedGroups.Add(k);

                // Cancellation is checked after each group. Returning here skips Save, so changes
                // already made to the cached settings stay in memory without being persisted.
                if (cancellationToken.IsCancellationRequested)
                {
                    _logger.LogWarning("Cancellation requested for group sync. Aborting sync");
                    return;
                }
            }

            // Unlike the rule-based path, this path removes no stored groups. Groups missing from
            // the directory stay in the configuration.
            await _settingsManager.Save(true);
            await _indexingPermissionCache.ClearPermissions();
        }

        /// <summary>
        /// Rules are processed in order, and the keys of every group they sync are collected so
        /// that CleanUpGroups can drop the stored groups no rule produced.
        /// </summary>
        private async Task SyncGroupsFromRules(ADSyncConfiguration config, CancellationToken cancellationToken)
        {
            var authSettings = _settingsManager.Cached.AuthenticationSettings;
            var context = createContext(authSettings.ServerAddress, authSettings.BindingUsername,
                _encryption.Decrypt(authSettings.BindingPassword), authSettings.BaseOU, authSettings.UseSsl);
            // synced groups
            var syncedGroupList = new List<string>();

            foreach (var rule in config.SyncRules)
            {
                var groupQuery = new GroupPrincipal(context);


                // SID rules resolve a single group by identity. Any exception during the lookup or
                // sync is logged, and processing moves on to the next rule.
                if (rule.Type == ADSyncEntryType.GroupSid)
                {
                    try
                    {
                        var group = GroupPrincipal.FindByIdentity(context, rule.Value);
                        var groupIdSnynced = await SyncGroup(group);
                        syncedGroupList.Add(groupIdSnynced);

                        if (cancellationToken.IsCancellationRequested)
                        {
                            _logger.LogWarning("Cancellation requested for group sync. Aborting sync");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Unable to find group with sid {0} ", rule.Value);
                    }

                    continue;
                }

                // Name rules become wildcard patterns on the query's Name. For example, "Sales"
                // with StartsWith becomes "Sales*" and with Contains becomes "*Sales*". For other
                // rule types or unsupported operators, Name stays unset, and the query matches
                // every group.
                switch (rule.ComparisonOperator)
                {
                    case ADSyncComparisonOperator.Equals:
                        if (rule.Type == ADSyncEntryType.GroupName)
                        {
                            groupQuery.Name = rule.Value;
                        }

                        break;
                    case ADSyncComparisonOperator.StartsWith:
                        if (rule.Type == ADSyncEntryType.GroupName)
                        {
                            groupQuery.Name = $"{rule.Value}*";
                        }

                        break;
                    case ADSyncComparisonOperator.EndsWith:
                        if (rule.Type == ADSyncEntryType.GroupName)
                        {
                            groupQuery.Name = $"*{rule.Value}";
                        }

                        break;
                    case ADSyncComparisonOperator.Contains:
                        if (rule.Type == ADSyncEntryType.GroupName)
                        {
                            groupQuery.Name = $"*{rule.Value}*";
                        }

                        break;
                    default:
                        _logger.LogWarning("Unsupported comparison operator " +
                                           rule.ComparisonOperator.ToString());

                        break;
                }

                {
                    // The inner block scopes these using declarations, so the searcher and its
                    // results are disposed at the end of each rule rather than at the end of the
                    // method.
                    using var searcher = new PrincipalSearcher(groupQuery);
                    using var allPrincipals = searcher.FindAll();

                    foreach (var groupPrincipal in allPrincipals.OfType<GroupPrincipal>())
                    {
                        var k = await SyncGroup(groupPrincipal);
                        syncedGroupList.Add(k);

                        if (cancellationToken.IsCancellationRequested)
                        {
                            _logger.LogWarning("Cancellation requested for group sync. Aborting sync");
                            return;
                        }
                    }
                }
            }

            // Reached only when no cancellation occurred. Cancelling skips cleanup and saving.
            await CleanUpGroups(syncedGroupList);
        }

        /// <summary>
        /// Groups with no user members are skipped, and null is returned for them. Otherwise the
        /// group key prefers the GUID, then the SID, then SamAccountName, and is matched exactly
        /// against the stored keys.
        /// </summary>
        private async Task<string> SyncGroup(GroupPrincipal groupPrincipal)
        {
            if (!groupPrincipal.Members.OfType<UserPrincipal>().Any())
            {
                _logger.LogDebug("Skipping group " + groupPrincipal.Name + " because it has no users");
                return null;
            }

            List<string> userIds = new List<string>();
            string groupId = groupPrincipal.Guid?.ToString() ?? groupPrincipal.Sid?.Value ??
                groupPrincipal.SamAccountName;

            var group = _settingsManager.Cached.UserGroupConfiguration.Groups.FirstOrDefault(y => y.Key == groupId);

            if (group == null)
            {
                _logger.LogDebug(
                    "Adding new group " + groupPrincipal.Name + " with key " + groupId);

                // A group not yet stored is added enabled, with both Name and Description set to
                // the directory group name.
                group = new UserGroup()
                {
                    Enabled = true,
                    Name = groupPrincipal.Name,
                    Description = groupPrincipal.Name,
                    Key = groupId
                };

                _settingsManager.Cached.UserGroupConfiguration.Groups.Add(group);
            }
            else
            {
                _logger.LogDebug("Updating group " + groupPrincipal.Name + " with key " + groupId);
                group.Name = groupPrincipal.Name;
                group.Description = groupPrincipal.Name;
            }

            // Members are keyed by SamAccountName. Existing entries have their email, name and
            // user id refreshed, new ones are added with Source "AD", and each key is collected in
            // userIds.
            foreach (var member in groupPrincipal.Members.OfType<UserPrincipal>())
            {
                var userId = member.SamAccountName;

                var user = group.Users.FirstOrDefault(y => y.Key == userId);

                if (user == null)
                {
                    _logger.LogDebug(
                        $"Adding new user to group {groupPrincipal.Name} with key {groupId} " +
                        $"with username {member.SamAccountName} and id {userId}");

                    user = new UserGroupUser()
                    {
                        Source = "AD", Key = userId, Email = member.EmailAddress, Name = member.Name,
                        UserId = member.SamAccountName
                    };

                    group.Users.Add(user);
                }
                else
                {
                    _logger.LogDebug(
                        $"updating user in group {groupPrincipal.Name} with key {groupId} " +
                        $"with username {member.SamAccountName} and id {userId}");

                    user.Email = member.EmailAddress;
                    user.Name = member.Name;
                    user.UserId = member.SamAccountName;
                }

                userIds.Add(userId);
            }

            // Only AD-sourced users with a key that were not seen in this pass are removed. Users
            // from other sources or without a key are kept.
            var usersToRemove = group.Users
                .Where(y => !string.IsNullOrEmpty(y.Key) && y.Source == "AD" && !userIds.Contains(y.Key)).ToList();

            if (usersToRemove.Any())
            {
                foreach (var user in usersToRemove)
                {
                    _logger.LogDebug($"Removing user {user.Id} with email {user.Email} from" +
                                     $" group {group.Name} due to it no longer existing in AD");

                    group.Users.Remove(user);
                }
            }

            // The key returned here is what the rule path records to decide which stored groups
            // survive cleanup.
            return groupId;
        }

        private async Task CleanUpGroups(List<string> syncedGroups)
        {
            // A stored group survives only if its key matches a synced key, compared ignoring
            // case. Groups with an empty key are never removed.
            var groupsToRemove = _settingsManager.Cached.UserGroupConfiguration.Groups
                .Where(y => !string.IsNullOrEmpty(y.Key)).ToList()
                .Where(y => !syncedGroups.Any(x => string.Equals(x, y.Key, StringComparison.InvariantCultureIgnoreCase)))
                .ToList();

            if (groupsToRemove.Any())
            {
                foreach (var groupToRemove in groupsToRemove)
                {
                    // remove group permissions from apppages
                    foreach (var appPage in _settingsManager.Cached.AppPages)
                    {
                        // References are matched on the group's Id, not its Key. They are stripped
                        // from page permissions, from RIA page action and bulk-action permissions,
                        // and from queue permissions whose Agent equals that Id.
                        appPage.Permissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());

                        if (appPage is RIAPage riaPage)
                        {
                            foreach (var action in riaPage.Actions)
                            {
                                action.Permissions.ActionPermissions.AllowedNorvetraGroups.RemoveAll(y =>
                                    y.GroupId == groupToRemove.Id.ToString());

                                action.Permissions.BulkActionPermissions.AllowedNorvetraGroups.RemoveAll(y =>
                                    y.GroupId == groupToRemove.Id.ToString());
                            }

                            foreach (var queue in riaPage.Queues)
                            {
                                queue.Permissions.RemoveAll(y => y.Agent == groupToRemove.Id.ToString());
                            }
                        }
                    }

                    _settingsManager.Cached.UserGroupConfiguration.Groups.Remove(groupToRemove);
                }
            }

            // Runs even when nothing was removed, so the rule-based sync's updates to the cached
            // settings are persisted and the permission cache is cleared.
            await _settingsManager.Save(true);
            await _indexingPermissionCache.ClearPermissions();
        }
    }
}
