/*
 * Active-user count and licensed maximum for one module.
 */
namespace PriraTor.WebApps.License.ConcurrentUsers;

public class ModuleUserStatus
{
    public string Module { get; set; }
    public int? CurrentUserCount { get; set; }
    public int? MaximumUsers { get; set; }
}
