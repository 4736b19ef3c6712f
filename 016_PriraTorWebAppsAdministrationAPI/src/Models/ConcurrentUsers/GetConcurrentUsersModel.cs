/*
 * Reports one module's concurrent users: the users now counted, the current count and the maximum
 * allowed.
 */
using PriraTor.WebApps.License.ConcurrentUsers;

namespace PriraTor.WebApps.Administration.API.Models.ConcurrentUsers;

public class GetConcurrentUsersModel
{
    public List<ConcurrentUser> CurrentUsers { get; set; }

    public int MaximumUsers { get; set; }

    public int CurrentUserCount { get; set; }
    
    public string Module { get; set; }
}
