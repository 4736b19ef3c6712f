/*
 * Declares two ways to run a query into a DataTable. The first takes a connection string and query
 * text with a ready filter helper. The second takes a data source id and a query id with a filter
 * builder.
 */
using System.Data;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Query;

public interface IOdbcQueryService
{
    Task<DataTable> ExecuteQuery(string connectionString, string query, FilterHelper filterContext,
        CancellationToken cancellationToken = default);

    Task<DataTable> ExecuteQuery(Guid? dataSourceId, Guid? dataQueryId, FilterContextBuilder filterBuilder,
        CancellationToken cancellationToken = default);
}
