using System.Security.Claims;

namespace PriraTor.WebApps.Authentication.Azure;

public interface IMicrosoftGraphService
{
    /// <summary>
    /// Updates the user's manager information.
    /// </summary>
    /// <param name="principal"></param>
    /// <returns></returns>
    Task UpdateUserManager(ClaimsPrincipal principal);

    Task UpdateManagers(ClaimsPrincipal principal);

    Task<IEnumerable<UserSummary>> GetUsers(IUserSearchFilter filter);

    Task<IEnumerable<GroupSummary>> GetGroups();

    /// <summary>
    /// This returns a task rather than a plain flag, so an implementation may contact the directory
    /// before answering.
    /// </summary>
    Task<bool> CanQuery();

    /// <summary>
    /// Groups come back as plain strings, not GroupSummary values.
    /// </summary>
    Task<IEnumerable<string>> GetUserGroups (ClaimsPrincipal principal);

    /// <summary>
    /// Gets additional user claims from the Microsoft Graph API.
    /// </summary>
    /// <param name="principal"></param>
    /// <returns></returns>
    Task<Claim[]> GetAdditionalUserClaims(ClaimsPrincipal principal);

    /// <summary>
    /// This is the only synchronous member, so callers cannot await it.
    /// </summary>
    void ClearCacheForUser(ClaimsPrincipal principal);

    Task SyncGroups();
}
