/*
 * Asks an IAsyncKfiBrowse provider whether its field returns hidden data and reports the answer as
 * a KfiBrowseReturnsHiddenDataResult. The provider call is synchronous, so ExecuteAsync runs
 * ExecuteCore inline and returns an already completed task. The cancellation token is never used.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Core.Integrations.Connectors.Commands;

#pragma warning disable CS9113 // Parameter is unread.
internal class KfiBrowseReturnsHiddenDataHandler() : IConnectorActionRequestHandler<IAsyncKfiBrowse, KfiBrowseReturnsHiddenDataRequest, KfiBrowseReturnsHiddenDataResult>
#pragma warning restore CS9113 // Parameter is unread.
{
    public Task<KfiBrowseReturnsHiddenDataResult> ExecuteAsync(
        KfiBrowseReturnsHiddenDataRequest request,
        ActionContext<IAsyncKfiBrowse> context,
        CancellationToken cancellation_token)
    {
        return Task.FromResult(ExecuteCore(request, context));
    }

    private KfiBrowseReturnsHiddenDataResult ExecuteCore(
        KfiBrowseReturnsHiddenDataRequest request,
        ActionContext<IAsyncKfiBrowse> context)
    {
        var result = context.ActionProvider.FieldReturnsHiddenData(context.ConnectorContext,
            context.ConnectionSettings, context.ActionSettings, out var returns_hidden_data);

        // ReturnsHiddenData is set only on this path. On failure it keeps its default of false, so
        // callers must check Result before trusting it.
        if (result == ActionResult.Success)
        {
            return new KfiBrowseReturnsHiddenDataResult
            {
                Result = ActionProviderResult.Success,
                ReturnsHiddenData = returns_hidden_data
            };
        }

        const string message = "Check if field returns hidden data failed";
        var user_error = context.ConnectorContext.GetUserErrorMessage(message);

        // The failure result carries the converted provider result and a user-facing message that
        // the connector context builds from the fixed text.
        return new KfiBrowseReturnsHiddenDataResult
        {
            Result = ActionResultConverter.ToActionProviderResult(result),
            ErrorMessage = user_error
        };
    }
}
