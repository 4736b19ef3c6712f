/*
 * Maps incoming principals to this provider's Azure AD identity and answers user and group lookups
 * through the Graph service interface. MapAuthenticatedUser tries the base mapping first. It then
 * passes through principals that are already mapped, unauthenticated, or service accounts. Forms
 * and API logins go through validateFormsUser, and every other login is enriched in
 * tryGetUserByIdentity. Enriched principals sit in a static cache keyed by user id for three
 * hours, and UserLoggedIn evicts that entry so the next mapping rebuilds it. Graph lookups are
 * gated on CanQuery and yield empty lists when it is false.
 */
using System.Security;
using System.Security.Claims;
using System.Security.Principal;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace PriraTor.WebApps.Authentication.Azure
{
    public class AzureActiveDirectoryAuthenticationService : AuthenticationServiceBase
    {
        /// <summary>
        /// Static, so every instance of the service reads and writes the same user-id-keyed
        /// principals.
        /// </summary>
        private static readonly MemoryCache Cache = new(new MemoryCacheOptions());
        
        private readonly ILogger<AzureActiveDirectoryAuthenticationService> _logger;
        private readonly IAuthenticationMicrosoftGraphService _microsoftGraphService;
        private readonly SettingsManager _settingsManager;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IAdminPermissionService _adminPermissionService;
        private readonly IProfileUserDefinedService _profileUserDefinedService;

        public AzureActiveDirectoryAuthenticationService(SettingsModel settings, IEncryptionHelper encryptionHelper, 
            ILogger<AzureActiveDirectoryAuthenticationService> logger, 
            IAuthenticationMicrosoftGraphService microsoftGraphService, SettingsManager settingsManager,
            IIndexingPermissionCache indexingPermissionCache, IProfileService profileService, IAdminPermissionService adminPermissionService,
            IProfileUserDefinedService profileUserDefinedService) 
            : base(settings, encryptionHelper, profileService, adminPermissionService)
        {
            _logger = logger;
            _microsoftGraphService = microsoftGraphService;
            _settingsManager = settingsManager;
            _indexingPermissionCache = indexingPermissionCache;
            _adminPermissionService = adminPermissionService;
            _profileUserDefinedService = profileUserDefinedService;
        }

        public override string ServiceType => "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory";

        public override bool CanQuery => true;

        protected override ILogger Logger => _logger;

        public override bool CanSyncGroups => true;

        public override bool CanConfigureGroupSync => true;

        public override bool HasReadableUserIds => false;

        public override async Task<ClaimsPrincipal> MapAuthenticatedUser(IPrincipal user)
        {
            // A non-null base mapping wins and skips every Azure-specific check below.
            var mapped = await base.MapAuthenticatedUser(user);
            if (mapped != null)
            {
                return mapped;
            }

            if (user is not ClaimsPrincipal claimsPrincipal)
            {
                throw new InvalidOperationException("Unable to map provided principal");
            }

            Logger.LogDebug("Attempting to get authenticated user {username}", claimsPrincipal.Identity.Name);
            Logger.LogDebug("Testing authentication type: " + user.Identity.AuthenticationType);

            if (claimsPrincipal != null )
            {
                // A principal already carrying this provider's authentication type was built by
                // tryGetUserByIdentity, so it is returned as is rather than enriched again.
                if (claimsPrincipal.Identity.AuthenticationType == ServiceType)
                {
                    return claimsPrincipal;
                }

                if (!claimsPrincipal.Identity.IsAuthenticated)
                {
                    return claimsPrincipal;
                }
                
                // API principals holding the service-account claim with an empty value pass
                // through unchanged; other API principals fall to the Forms branch below.
                if (claimsPrincipal.Identity.AuthenticationType == "http://norvetra.prirator.com.au/security/authenticationTypes/api" && claimsPrincipal.HasClaim("http://norvetra.prirator.com.au/security/claims/serviceAccount", string.Empty))
                {
                    return claimsPrincipal;
                }
              
                // Forms and API logins may be the built-in admin account, which validateFormsUser
                // checks before any enrichment.
                if (user.Identity.AuthenticationType == "Forms" || user.Identity.AuthenticationType == "http://norvetra.prirator.com.au/security/authenticationTypes/api" )
                {
                    return validateFormsUser(claimsPrincipal);
                }
                    
                // Every other authenticated type is enriched with Graph groups and claims, or
                // served from the cache.
                if (tryGetUserByIdentity(claimsPrincipal, out var principal))
                {
                    return principal;
                }

                return claimsPrincipal;
            }

            Logger.LogWarning("Invalid identity type: {authenticationType}",user.Identity.AuthenticationType ?? "(None)");
            throw new SecurityException($"Authentication of type {user.Identity.AuthenticationType} is not supported by current authentication provider ({GetType().FullName})");
        }

        private ClaimsPrincipal validateFormsUser(ClaimsPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            var identity = user.Identity;
            
            if (identity is not ClaimsIdentity claimsIdentity)
            {
                throw new InvalidOperationException("Identity is not a valid form type");
            }

            // The admin shortcut applies only while an admin password is configured; with it
            // blank, a user named admin is enriched like anyone else.
            if (!string.IsNullOrEmpty(_settingsManager.Cached.GeneralSettings.AdminPassword))
            {
                // Matches the first claim of the identity's own name claim type against the
                // literal admin.
                var claim = claimsIdentity.FindFirst(claim => claim.Type == claimsIdentity.NameClaimType);
                if (claim?.Value == "admin")
                {
                    return GlobalAdmin.Create(ServiceType);
                }
            }

            if (tryGetUserByIdentity(user, out var principal))
            {
                return principal ?? user;
            }

            return user;
        }

        /// <summary>
        /// On a cache hit, returns the stored principal for the user id. Otherwise it copies the
        /// incoming claims into a new identity, adds Graph groups as role claims plus extra Graph
        /// claims, syncs the user-defined profile and caches the result. Both paths set principal
        /// and return true.
        /// </summary>
        private bool tryGetUserByIdentity(ClaimsPrincipal user, out ClaimsPrincipal? principal)
        {
            principal = null;
            _logger.LogDebug("Getting AzureAD user " + user.GetUserId());

            if (Cache.TryGetValue(user.GetUserId(), out ClaimsPrincipal cachedPrincipal))
            {
                _logger.LogDebug("Returning cached user " + user.GetUserId());
                principal = cachedPrincipal;
                return true;
            }
            
            // The role claim type given here is the same URI as ClaimTypes.Role, so the group
            // claims added below are seen by IsInRole; the name claim type becomes name.
            var identity = new ClaimsIdentity(user.Claims.ToList(), "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory", "name", "http://schemas.microsoft.com/ws/2008/06/identity/claims/role");
            identity.AddClaim(new Claim("displayName", user.Identity.Name));

            // Blocks synchronously on the async Graph calls; when CanQuery is false, the principal
            // carries only the copied claims plus displayName.
            if (_microsoftGraphService.CanQuery().Result)
            {
                _logger.LogDebug("Querying groups for user " + user.GetUserId());
                // Group and claim lookups fail independently: each error is logged and swallowed,
                // so one can still apply, and the partial principal is cached for the full three
                // hours.
                try
                {
                    var groups = _microsoftGraphService.GetUserGroups(user).Result;
                    if (groups.Any()) identity.AddClaims(groups.Select(y => new Claim(ClaimTypes.Role, y)).ToList());
                }
                catch (Exception)
                {
                    _logger.LogError("Failed to query user groups for user " + user.GetUserId());
                }

                _logger.LogDebug("Querying additional claims for user " + user.GetUserId());
                try
                {
                    var claims = _microsoftGraphService.GetAdditionalUserClaims(user).Result;
                    if (claims.Length > 0) identity.AddClaims(claims);
                }
                catch (Exception)
                {
                    _logger.LogError("Failed to query additional claims for user " + user.GetUserId());
                }
            }

            principal = new ClaimsPrincipal(identity);

            // The sync result is discarded, but an exception here propagates and leaves nothing
            // cached.
            _ = _profileUserDefinedService.SyncFromPrincipal(principal).Result;

            // Absolute expiry three hours from now; Azure AD group changes show up only after
            // expiry or the user's next UserLoggedIn.
            Cache.Set(user.GetUserId(), principal, TimeSpan.FromHours(3));

            return true;

        }


        public override IEnumerable<UserSummary> GetUsers(IUserSearchFilter filter)
        {
            // The admin id is looked up through the base provider first; if that yields nothing,
            // the search falls through to Graph.
            if (filter.Id == "admin")
            {
                var summaries = base.GetUsers(filter);
                if (summaries.Any())
                {
                    return summaries;
                }
            }
            
            // With Graph unavailable, searches return an empty list rather than failing.
            return _microsoftGraphService.CanQuery().Result 
                ? _microsoftGraphService.GetUsers(filter).Result
                : Array.Empty<UserSummary>();
        }

        public override IEnumerable<GroupSummary> GetGroups()
        {
            return _microsoftGraphService.CanQuery().Result
                ? _microsoftGraphService.GetGroups().Result
                : Array.Empty<GroupSummary>();
        }

        public override async Task UserLoggedIn(ClaimsPrincipal user)
        {
            // Evicts before any Graph work, so the next MapAuthenticatedUser rebuilds groups and
            // claims even if the calls below fail.
            Cache.Remove(user.GetUserId());
            
            // Errors are logged, not rethrown, so a failed refresh does not break the login
            // itself.
            try
            {
                _microsoftGraphService.ClearCacheForUser(user);
                await _indexingPermissionCache.ClearPermissionsForUser(user.GetUserId());
                // Manager data is pushed only when Graph is reachable and the
                // inherit-provider-managers setting is on; the user's own manager is updated
                // before the managers.
                if (await _microsoftGraphService.CanQuery() && _settingsManager.Cached.AuthenticationSettings.InheritProviderManagers)
                {
                    await _microsoftGraphService.UpdateUserManager(user);
                    await _microsoftGraphService.UpdateManagers(user);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An error occured when user " + user.GetUserId() + " logged in");
            }
        }


        public override async Task SyncGroups(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Syncing Azure AD groups");
            // Delegates the whole group sync, including cancellation, to the Graph service.
            await _microsoftGraphService.SyncGroups(cancellationToken);
        }
    }
}
