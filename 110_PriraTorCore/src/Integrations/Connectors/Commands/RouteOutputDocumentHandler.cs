/*
 * Sends one document to an IRoutingOutputDocument provider and maps the outcome to a
 * ConnectorActionResult. Before the synchronous provider call, the request's document properties
 * are exposed both through a DocumentInfo and as the connector context's system parameters. The
 * Kfi output data query is also registered as a singleton in that context. These steps must
 * precede OutputDocument for providers that read them.
 */
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

#pragma warning disable CS9113 // Parameter is unread.
internal class RouteOutputDocumentHandler() : IConnectorActionRequestHandler<IRoutingOutputDocument, RouteOutputDocumentRequest, ConnectorActionResult>
#pragma warning restore CS9113 // Parameter is unread.
{
    public Task<ConnectorActionResult> ExecuteAsync(
        RouteOutputDocumentRequest request,
        ActionContext<IRoutingOutputDocument> context,
        CancellationToken cancellation_token)
    {
        // The provider call is synchronous, so the returned task is already complete and the
        // cancellation token is unused.
        return Task.FromResult(ExecuteCore(request, context));
    }

    private ConnectorActionResult ExecuteCore(
        RouteOutputDocumentRequest request,
        ActionContext<IRoutingOutputDocument> context)
    {
        // Passed empty to the provider; this handler neither reads it afterwards nor returns it.
        var document_references = new DocumentReferences();

        var document_info = new DocumentInfo
        {
            // Required for connectors using `DocumentInfo` properties to get metadata (e.g. Files Souce Repository).
            DocumentProperties = request.DocumentProperties
        };

        // Required for connectors using `IImageJobContext`'s `SystemParameters` (e.g. Connectors.Destinations.Files).
        context.ConnectorContext.SystemParameters = request.DocumentProperties;

        // Required for connectors using injection to get access to batch KFI data (which is provided just-in-time)
        context.ConnectorContext.AddSingleton(request.KfiOutputDataQuery);

        var result = context.ActionProvider.OutputDocument(context.ConnectorContext, context.ConnectionSettings,
            context.ActionSettings, request.DocumentPath, document_references, document_info);

        if (result == ActionResult.Success)
        {
            return new ConnectorActionResult
            {
                Result = ActionProviderResult.Success
            };
        }

        // The failure message names the connector by display name and is made user-facing by the
        // connector context.
        var error_message = $"Failed to output document to {context.Connector.DisplayName}";

        return new ConnectorActionResult
        {
            Result = ActionResultConverter.ToActionProviderResult(result),
            ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message)
        };
    }
}
