/*
 * Provides blocking versions of the data source lookup handler's async calls. Each one passes
 * CancellationToken.None, so the call can't be cancelled and holds the calling thread until the
 * task completes. GetAwaiter().GetResult() rethrows the task's exception itself rather than an
 * AggregateException.
 */
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Kfis.Data;
using PriraTor.Core.Integrations.Connectors.Commands.DataSource;

namespace PriraTor.Core.Data;

public static class IDataSourceLookupHandlerExtensions
{
    public static DataSourceQueryBuilderResult CreateSearchQueryBuilder(this IDataSourceLookupHandler handler)
    {
        return handler.CreateSearchQueryBuilderAsync(CancellationToken.None).GetAwaiter().GetResult();
    }

    public static DataSourceQueryLookupResult ExecuteLookup(this IDataSourceLookupHandler handler, string current_value,
        string sql_query, DataSourceOutputParameter output_parameter)
    {
        return handler.ExecuteLookupAsync(current_value, sql_query, output_parameter, CancellationToken.None).GetAwaiter().GetResult();
    }

    public static DataSourceTableColumnsResult GetTableColumns(this IDataSourceLookupHandler handler,
        string table_name)
    {
        return handler.GetTableColumnsAsync(table_name, CancellationToken.None).GetAwaiter().GetResult();
    }
}
