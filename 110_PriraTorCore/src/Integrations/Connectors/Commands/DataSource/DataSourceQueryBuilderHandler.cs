/*
 * Asks the data source lookup provider to create a search query builder using the connection and
 * action settings the executor prepared. It then copies the outcome, the builder and the error
 * into a DataSourceQueryBuilderResult, turning a null error message into an empty one.
 */
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

internal class DataSourceQueryBuilderHandler : IConnectorActionRequestHandler<IDataSourceLookup, DataSourceQueryBuilderRequest, DataSourceQueryBuilderResult>
{
    public async Task<DataSourceQueryBuilderResult> ExecuteAsync(DataSourceQueryBuilderRequest request, ActionContext<IDataSourceLookup> context, CancellationToken cancellation_token)
    {
        var result = await context.ActionProvider.CreateSearchQueryBuilderAsync(context.ConnectorContext,
                                                              context.ConnectionSettings,
                                                              context.ActionSettings,
                                                              cancellation_token).ConfigureAwait(false);

        return new DataSourceQueryBuilderResult
        {
            Result = result.Result,
            QueryBuilder = result.Value,
            ErrorMessage = result.ErrorMessage ?? string.Empty
        };
    }
}
