using System.Collections.Generic;
using System.Security;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Authentication
{

    /// <summary>
    /// Manages access to a directory service to retrieve user authentication, profile and group membership information
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// Gets a value identifying the authentication service
        /// </summary>
        string ServiceType { get; }

        /// <summary>
        /// Retrieves a validated principal object for the specified user
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        Task<ClaimsPrincipal> MapAuthenticatedUser(IPrincipal user);

        /// <summary>
        /// Gets a list of groups recorded in the directory
        /// </summary>
        /// <returns></returns>
        IEnumerable<GroupSummary> GetGroups();

        /// <summary>
        /// Searches the directory for users meeting the specified query
        /// </summary>
        /// <param name="filter"></param>
        IEnumerable<UserSummary> GetUsers(IUserSearchFilter filter);

        /// <summary>
        /// Attempts to authenticate the user with the specified username and password from the directory
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        bool TryValidateUser(string username, string password, out ClaimsPrincipal user);

        /// <summary>
        /// Performs actions relating to logging a user in, such as migrating or caching user and role information
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        Task UserLoggedIn(ClaimsPrincipal user);

        /// <summary>
        /// Gets a value indicating whether the directory supports querying for users
        /// </summary>
        bool CanQuery { get; }

        /// <summary>
        /// Gets a value indicating whether userIds are visible in the directory, otherwise user id will be mapped to somthing else
        /// </summary>
        bool HasReadableUserIds { get; }

        /// <summary>
        /// Gets a value indicating that the service supports cached role synchronisation from the authentication directory
        /// </summary>
        bool CanSyncGroups { get; }

        /// <summary>
        /// Gets a value indicating that the service supports manual configuration of which remote identity providers to sync users and roles from
        /// </summary>
        bool CanConfigureGroupSync { get; }

        /// <summary>
        /// When supported, causes remote user role membership to be cached in local server
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task SyncGroups(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this user is an admin user (who can make priviledged changes to the server configuration)
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        bool UserIsAdmin(IPrincipal user);

        /// <summary>
        /// Gets a value indicating whether this user is capable of edit other accounts that occur within the same role group as the user
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        bool CanOnlyEditOwner(IPrincipal user);
    }
}
