/*
 * Asks the data source provider for the columns of the request's TableName, using the prepared
 * connection and action settings. It copies the outcome, the columns and the error into a
 * DataSourceTableColumnsResult, with a null error stored as an empty string.
 */
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

internal class DataSourceTableColumnsHandler : IConnectorActionRequestHandler<IDataSourceLookup, DataSourceTableColumnsRequest, DataSourceTableColumnsResult>
{
    public async Task<DataSourceTableColumnsResult> ExecuteAsync(DataSourceTableColumnsRequest request, ActionContext<IDataSourceLookup> context, CancellationToken cancellation_token)
    {
        var result = await context.ActionProvider.GetTableColumnsAsync(context.ConnectorContext,
                                            context.ConnectionSettings,
                                            context.ActionSettings,
                                            request.TableName, cancellation_token).ConfigureAwait(false);

        return new DataSourceTableColumnsResult
        {
            Result = result.Result,
            Columns = result.Value,
            ErrorMessage = result.ErrorMessage ?? string.Empty
        };
    }
}
