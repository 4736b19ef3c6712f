/*
 * Query visibility rule, tagged "query", with no fields beyond the base.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;

namespace PriraTor.WebApps.App.Indexing.API.Models.Visibility
{
    public class ActionQueryVisibilityModel : ItemActionVisibilityModel
    {
    }
}
