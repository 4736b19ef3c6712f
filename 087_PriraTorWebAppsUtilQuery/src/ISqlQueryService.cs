/*
 * Declares the same two ways to run a query into a DataTable as the ODBC contract. It also adds
 * listing the placeholders found in a stored query, chosen by its id.
 */
using System.Data;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Query;

public interface ISqlQueryService
{
    Task<DataTable> ExecuteQuery(string connectionString, string query, FilterHelper filterContext,
        CancellationToken cancellationToken = default);

    Task<DataTable> ExecuteQuery(Guid? dataSourceId, Guid? dataQueryId, FilterContextBuilder filterBuilder,
        CancellationToken cancellationToken = default);

    IEnumerable<string> GetQueryPlaceholders(Guid? dataQueryId);
}
