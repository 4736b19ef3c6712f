/*
 * Declares the Graph operations the Azure AD authentication service needs: user and group lookups,
 * a user's group names and extra claims, manager updates, per-user cache clearing and group sync.
 * CanQuery decides whether the service calls the others.
 */
using System.Security.Claims;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Authentication.Azure
{
    public interface IAuthenticationMicrosoftGraphService
    {
        Task UpdateUserManager(ClaimsPrincipal principal);
        Task UpdateManagers(ClaimsPrincipal principal);
        
        Task<IEnumerable<UserSummary>> GetUsers(IUserSearchFilter filter);
        
        Task<IEnumerable<GroupSummary>> GetGroups();
        
        Task<bool> CanQuery();
        
        Task<IEnumerable<string>> GetUserGroups(ClaimsPrincipal principal);
        
        Task<Claim[]> GetAdditionalUserClaims(ClaimsPrincipal principal);
        
        void ClearCacheForUser(ClaimsPrincipal principal);

        Task SyncGroups(CancellationToken cancellationToken);
    }
}
