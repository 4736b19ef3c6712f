// Missing from the shipped part: FormsPageProvider names this namespace in a using line; none of
// its members is used here.
namespace PriraTor.WebApps.Authorization.Contracts.Filters
{
}
