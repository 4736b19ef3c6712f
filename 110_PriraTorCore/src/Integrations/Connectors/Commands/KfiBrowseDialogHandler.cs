/*
 * Runs the browse dialog of an IAsyncKfiBrowse provider and wraps its outcome in a
 * KfiBrowseDialogResult. The request's display and hidden values are copied into new lists. The
 * provider receives those lists along with the context's connector context, connection settings
 * and action settings. The same list instances are returned in the result, so whatever the
 * provider puts in them reaches the caller.
 */
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

#pragma warning disable CS9113 // Parameter is unread.
internal class KfiBrowseDialogHandler() : IConnectorActionRequestHandler<IAsyncKfiBrowse, KfiBrowseDialogRequest, KfiBrowseDialogResult>
#pragma warning restore CS9113 // Parameter is unread.
{
    public async Task<KfiBrowseDialogResult> ExecuteAsync(
        KfiBrowseDialogRequest request,
        ActionContext<IAsyncKfiBrowse> context,
        CancellationToken cancellation_token)
    {
        // The request exposes read-only lists, so fresh lists are built here for the provider to
        // work on.
        var display_values = request.DisplayValues.ToList();
        var hidden_values = request.HiddenValues.ToList();

        var result = await context.ActionProvider.ShowBrowseDialogAsync(
            context.ConnectorContext, context.ConnectionSettings, context.ActionSettings,
            display_values, hidden_values, cancellation_token).ConfigureAwait(false);

        // Stays null on success and becomes an empty string in the result; on failure the
        // connector context turns the fixed text into a user message.
        string error_message = null;

        if (result != ActionResult.Success)
        {
            const string message = "Show browse dialog failed";
            error_message = context.ConnectorContext.GetUserErrorMessage(message);
        }

        return new KfiBrowseDialogResult
        {
            Result = ActionResultConverter.ToActionProviderResult(result),
            DisplayValues = display_values,
            HiddenValues = hidden_values,
            ErrorMessage = error_message ?? string.Empty
        };
    }
}
