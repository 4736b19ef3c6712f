// The Helpers/Fields/IMF factories import this namespace; none of them names a type from it, and no file
// of the project declares it, so it is declared here (empty) for those using lines to resolve.
namespace PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate
{
}
