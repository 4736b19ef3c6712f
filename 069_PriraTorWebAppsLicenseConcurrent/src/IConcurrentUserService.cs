/*
 * Contract for admitting requests per module, session and user, and for reporting refusals and
 * active-user counts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.WebApps.License.ConcurrentUsers;

public interface IConcurrentUserService
{
    Task<bool> CanUse(string module,string sessionId, string userId);
    IEnumerable<ConcurrentUser> ConcurrentUsers { get; }
    ModuleUserStatus GetModuleStatus(string module);
    CurrentUserStatus CurrentUserStatus(string module,string sessionId,string userId);
}
