/*
 * Defines the connector. It registers the email download action for job and routing outputs,
 * declares the service URL and API key connection settings, and builds the FentaZo client that the
 * action requests for each .eml document. The lifecycle hooks do no work.
 */
using PriraTor.Connectors.FentaZoExtractor.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using FentaZo.Clients;

namespace PriraTor.Connectors.FentaZoExtractor.Client;

/// <summary>
/// Defines the FentaZo Extractor connector
/// </summary>
/// <seealso cref="IConnector" />
public class Connector : IConnector
{
    /// <summary>
    /// Each key is shared by SettingDefinitions and LoadConnectionSettings.
    /// </summary>
    private const string SERVICE_URL = "ServiceUrl";
    private const string API_KEY = "ApiKey";

    /// <inheritdoc />
    public string Id => "FentaZoExtractor";

    /// <inheritdoc />
    public string DisplayName => "FentaZo Extractor";

    /// <inheritdoc />
    public string Description => "Retrieves files from an FentaZo token";

    /// <inheritdoc />
    public string DocumentationPath { get; }

    /// <inheritdoc />
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // The same action id and description are registered under both output interfaces, and each
        // factory call builds a new provider bound to this connector.
        actions.RegisterType<IJobOutputDocument, DownloadFentaZoEmailFilesOutputProvider>(() => new DownloadFentaZoEmailFilesOutputProvider(this),
            new ActionDescription("DownloadEmailFiles", "Download Email files from FentaZo", "Downloads files linked in an email, as a Response Id, from FentaZo"));

        actions.RegisterType<IRoutingOutputDocument, DownloadFentaZoEmailFilesOutputProvider>(() => new DownloadFentaZoEmailFilesOutputProvider(this),
            new ActionDescription("DownloadEmailFiles", "Download Email files from FentaZo", "Downloads files linked in an email, as a Response Id, from FentaZo"));
    }




    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for FentaZo", ConnectorTextBoxValidations.NoValidation);
        connection_settings.AddPasswordSetting(API_KEY, "Api Key", "Api Key of the FentaZo service");
        return true;
    }

    /// <summary>
    /// Throws ArgumentException unless the service URL parses as an absolute URI, so a value
    /// without a scheme is rejected. The API key is passed on as stored.
    /// </summary>
    private static ConnectionSettings LoadConnectionSettings(ISettings action_settings)
    {
        // Because of the negation, this is true when parsing failed.
        var uri_result = !Uri.TryCreate(action_settings[SERVICE_URL].Value, UriKind.Absolute, out var uri);

        if (uri_result)
        {
            throw new ArgumentException("Redirect URI is not formatted correctly: Value=" + action_settings[SERVICE_URL].Value);
        }

        return new ConnectionSettings
        {
            ServiceUrl = uri!,
            ApiKey = action_settings[API_KEY].Value,
        };
    }

    /// <summary>
    /// Returns true only after client has been assigned, so callers can use client when the result
    /// is true. Any exception from loading settings or building the client is logged and shown to
    /// the user, and the method returns false with client null.
    /// </summary>
    internal bool CreateClient(IContext context, ISettings connection_settings, out FentaZoClient? client)
    {
        client = null;
        try
        {
            var settings = LoadConnectionSettings(connection_settings);
            client = new FentaZoClient(context.Logger, settings.ServiceUrl, settings.ApiKey);

            return true;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"CreateClient Ex: {ex.Message}");
            return false;
        }
    }

    /// <inheritdoc />
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        // No services are registered here, and Heartbeat and Unload likewise only report success.
        return ActionResult.Success;
    }

    /// <inheritdoc />
    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <inheritdoc />
    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }
}
