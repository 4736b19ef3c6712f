/*
 * Holds the two string constants that tag a user search result as either a user or a profile.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.License.Infrastructure.Security.ConcurrentUsers;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Models.Fields
{
  public struct UserSearchResultType
  {
    public const string UserType = "user";
    public const string Profile  = "profile";
  }
}
