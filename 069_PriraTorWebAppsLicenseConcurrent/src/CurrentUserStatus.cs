/*
 * Text shown to a user whose module access was refused.
 */
namespace PriraTor.WebApps.License.ConcurrentUsers;

public class CurrentUserStatus
{
    public string Title { get; set; }
    public string Message { get; set; }
    public string Action { get; set; }
    public string Module { get; set; }
}
