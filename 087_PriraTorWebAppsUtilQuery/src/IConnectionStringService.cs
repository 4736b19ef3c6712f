/*
 * Declares how to build a filter helper, list password filter primitives, and produce a connection
 * string for a data source id using a filter builder.
 */
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Query;

public interface IConnectionStringService
{
    Task<FilterHelper> BuildFilterContext();
    List<FilterPrimitive<string>> GetPasswords();
    Task<string> GetConnectionString(Guid? DataSourceId, FilterContextBuilder filterBuilder);
}
