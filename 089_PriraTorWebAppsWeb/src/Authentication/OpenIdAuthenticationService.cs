/*
 * Authentication service for OpenId sign-in that takes its shared behaviour from the base class
 * and switches off directory features. Querying, group sync, group sync configuration and readable
 * user ids all report false. Signed-in principals pass straight through as claims principals.
 * Group listing is unsupported, and group sync completes without doing any work.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Encryption;
using Microsoft.Extensions.Logging;
using System.Security.Claims;

namespace PriraTor.WebApps.Web.Authentication;

class OpenIdAuthenticationService : AuthenticationServiceBase
{
    protected override ILogger Logger { get; }
    public override string ServiceType => "OpenId";

    public override Task<ClaimsPrincipal> MapAuthenticatedUser(System.Security.Principal.IPrincipal user)
    {
        // Returns null when the principal is not a ClaimsPrincipal, because the as cast does not
        // throw.
        return Task.FromResult(user as ClaimsPrincipal);
    }

    public override IEnumerable<GroupSummary> GetGroups()
    {
        throw new NotSupportedException();
    }

    public override IEnumerable<UserSummary> GetUsers(IUserSearchFilter filter)
    {
        // CanQuery is fixed at false below, so this check passes and the base implementation
        // answers.
        if (CanQuery) throw new NotSupportedException();
        return base.GetUsers(filter);
    }

    public override Task SyncGroups(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public override bool CanQuery => false;
    public override bool CanSyncGroups => false;
    public override bool CanConfigureGroupSync => false;
    public override bool HasReadableUserIds => false;

    public OpenIdAuthenticationService(SettingsModel settings, IEncryptionHelper encryptionHelper,
        ILogger<OpenIdAuthenticationService> logger, IProfileService profileService, IAdminPermissionService adminPermissionService) : base(settings, encryptionHelper,
        profileService, adminPermissionService)
    {
        Logger = logger;
    }
} 
