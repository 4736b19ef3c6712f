/*
 * Exposes the connector's identity and registers a single output class,
 * DownloadExternalPdfOutputProvider, as both a job output and a routing output action. Each
 * registration supplies a factory that creates a fresh instance. The connector defines no
 * connection settings, and its Load, Heartbeat and Unload steps hold no state and always succeed.
 */
namespace PriraTor.Connectors.EmailLinkExtractor.Client;

using PriraTor.Connectors.EmailLinkExtractor.Client.Actions;
using PriraTor.Connectors.EmailLinkExtractor;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Email Link Extractor Connector.
/// </summary>
public class Connector : IConnector
{
    /// <inheritdoc/>
    public string Id => "EmailLinkExtractor";

    /// <inheritdoc/>
    public string DisplayName => "Email Link Extractor";

    /// <inheritdoc/>
    public string Description => "Retreives a PDF from the link in an email";

    /// <inheritdoc/>
    public string? DocumentationPath => null;

    /// <inheritdoc/>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Both registrations use the action id "ExtractPDF" and differ only by interface and
        // display text. Each call to the factory creates a new provider instance.
        actions.RegisterType<IJobOutputDocument, DownloadExternalPdfOutputProvider>(
            () => new DownloadExternalPdfOutputProvider(),
            new ActionDescription("ExtractPDF", "Download linked PDF from an email", "Downloads a PDF from an email and places into FOLDERPATH.")
        );

        actions.RegisterType<IRoutingOutputDocument, DownloadExternalPdfOutputProvider>(
            () => new DownloadExternalPdfOutputProvider(),
            new ActionDescription("ExtractPDF", "Downloads a PDF from an email", "Downloads a PDF from an email and places into FOLDERPATH.")
        );
    }

    /// <inheritdoc/>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        // Returning true with no settings added means the connector has no connection settings to
        // configure.
        return true;
    }

    /// <inheritdoc/>
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        return ActionResult.Success;
    }

    /// <inheritdoc/>
    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <inheritdoc/>
    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }
}
