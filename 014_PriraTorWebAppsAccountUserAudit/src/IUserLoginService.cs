/*
 * Contract for auditing sign-in activity: successful logins, failed login attempts and logouts,
 * each with client IP and user agent.
 */
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Account.UserAudit
{
    public interface IUserLoginService
    {
        Task AddLoginRecord(IPrincipal user, string ipAddress, string userAgent);
        Task AddLoginFailedRecord(string username, string ipAddress, string userAgent);
        Task AddLogoutRecord(IPrincipal user, string ipAddress, string userAgent);
    }
}
