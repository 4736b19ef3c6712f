// Written for the build: the browse and search-type handlers project an item's file id (a Guid) and mark the
// query as not tracked. EF Core's AsNoTracking takes entity (class) queries only; a projection of a value is
// never tracked, so for a value query the mark changes nothing and the query is returned as it is.
namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

internal static class ScalarQueryableExtensions
{
    public static IQueryable<T> AsNoTracking<T>(this IQueryable<T> source) where T : struct => source;
}
