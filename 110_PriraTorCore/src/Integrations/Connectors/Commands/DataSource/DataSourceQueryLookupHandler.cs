/*
 * Runs a lookup on the data source provider. It passes the prepared settings plus the request's
 * current value, SQL query and output parameter, then maps the outcome, the returned DataTable and
 * the error into a DataSourceQueryLookupResult.
 */
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

internal class DataSourceQueryLookupHandler : IConnectorActionRequestHandler<IDataSourceLookup, DataSourceQueryLookupRequest, DataSourceQueryLookupResult>
{
    public async Task<DataSourceQueryLookupResult> ExecuteAsync(DataSourceQueryLookupRequest request, ActionContext<IDataSourceLookup> context, CancellationToken cancellation_token)
    {
        var result = await context.ActionProvider.ExecuteLookupAsync(context.ConnectorContext,
                                                       context.ConnectionSettings,
                                                       context.ActionSettings,
                                                       request.CurrentValue,
                                                       request.SqlQuery,
                                                       request.OutputParameter,
                                                       cancellation_token).ConfigureAwait(false);

        // A null error message from the provider becomes an empty string, which matches the base
        // result's default.
        return new DataSourceQueryLookupResult
        {
            Result =       result.Result,
            DataTable =    result.Value,
            ErrorMessage = result.ErrorMessage ?? string.Empty
        };
    }
}
