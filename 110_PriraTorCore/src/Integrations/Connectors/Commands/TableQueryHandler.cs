/*
 * Runs an ITableQuery provider's query and converts its outcome into a TableQueryResult. The
 * provider's value is passed on unchanged, and its result code is converted with
 * ActionResultConverter.
 */
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Extensions;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

#pragma warning disable CS9113 // Parameter is unread.
internal class TableQueryHandler() : IConnectorActionRequestHandler<ITableQuery, TableQueryRequest, TableQueryResult>
#pragma warning restore CS9113 // Parameter is unread.
{
    public async Task<TableQueryResult> ExecuteAsync(
        TableQueryRequest request,
        ActionContext<ITableQuery> context,
        CancellationToken cancellation_token)
    {
        var result = await context.ActionProvider.ExecuteQueryAsync(context.ConnectorContext,
            context.ConnectionSettings, context.ActionSettings, cancellation_token).ConfigureAwait(false);

        var error_message = result.ErrorMessage;

        // A provider message is kept. A failure with a null or empty message gets generic text
        // naming the connector's display name.
        if (result.Result != ActionResult.Success && string.IsNullOrEmpty(error_message))
        {
            var message = $"Failed to query table from {context.Connector.DisplayName}";
            error_message = context.ConnectorContext.GetUserErrorMessage(message);
        }

        // Value is passed on even on failure, and ErrorMessage is never null.
        return new TableQueryResult
        {
            Result = ActionResultConverter.ToActionProviderResult(result.Result),
            Value = result.Value,
            ErrorMessage = error_message ?? string.Empty
        };
    }
}
