/*
 * Contract for running a stored query, chosen by id with a filter builder, and getting back its
 * rows as a DataTable.
 */
using System.Data;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Util.Query;

public interface IAuthorityQueryService
{
    Task<DataTable> ExecuteQuery(Guid? dataQueryId, FilterContextBuilder filterBuilder,
        CancellationToken cancellationToken = default);
}
