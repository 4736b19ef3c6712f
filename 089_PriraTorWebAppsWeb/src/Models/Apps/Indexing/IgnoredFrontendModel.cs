/*
 * Marker custom action model with no members beyond the inherited id and name.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing;

public sealed class IgnoredFrontendModel : CustomActionFrontendModel
{
}
