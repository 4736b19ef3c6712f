// Holds the namespace PriraTor.WebApps.Indexing.API.Controllers.Requests, which HistoryDecorator names in a using
// line and from which it uses no type; no part declares it.
namespace PriraTor.WebApps.Indexing.API.Controllers.Requests
{
}
