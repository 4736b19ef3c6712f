/*
 * Fetches lookup values from an IAsyncKfiBrowse provider and returns them as a
 * KfiLookupValuesResult. The request's display and hidden values are copied into new lists, which
 * the provider receives with the context's settings. Those same lists go back in the result, so
 * whatever the provider puts in them reaches the caller.
 */
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

#pragma warning disable CS9113 // Parameter is unread.
internal class KfiLookupValuesHandler() : IConnectorActionRequestHandler<IAsyncKfiBrowse, KfiLookupValuesRequest, KfiLookupValuesResult>
#pragma warning restore CS9113 // Parameter is unread.
{
    public async Task<KfiLookupValuesResult> ExecuteAsync(
        KfiLookupValuesRequest request,
        ActionContext<IAsyncKfiBrowse> context,
        CancellationToken cancellation_token)
    {
        var display_values = request.DisplayValues.ToList();
        var hidden_values = request.HiddenValues.ToList();

        var result = await context.ActionProvider.GetFieldValuesAsync(
            context.ConnectorContext, context.ConnectionSettings, context.ActionSettings,
            display_values, hidden_values, cancellation_token).ConfigureAwait(false);

        // Null on success, which becomes an empty string in the result. On failure it holds the
        // user message the connector context builds from the fixed text.
        string error_message = null;

        if (result != ActionResult.Success)
        {
            const string message = "Get lookup values failed";
            error_message = context.ConnectorContext.GetUserErrorMessage(message);
        }

        return new KfiLookupValuesResult
        {
            Result = ActionResultConverter.ToActionProviderResult(result),
            DisplayValues = display_values,
            HiddenValues = hidden_values,
            ErrorMessage = error_message ?? string.Empty
        };
    }
}
