/*
 * Connects the platform to Bellerio PEPPOL. It registers import actions for purchase invoices and
 * credit notes, defines the connection settings, and turns those settings into an API client or
 * OAuth2 options. Every path first reads the settings through LoadSettings, which validates the
 * service URL and parses the connection type. Load registers the factories that CreateClient later
 * resolves through the context. The Desktop Redirect URL setting is shown only for the Multi-User
 * connection type, and its visibility is refreshed both when the settings open for edit and while
 * any setting changes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients;
using PriraTor.Connectors.Bellerio.PEPPOL.Client.Actions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Http;
using PriraTor.Integrations.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Client;

public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
{
    /// <summary>
    /// Setting keys are the ConnectionOptions property names, so renaming one of those properties
    /// also renames the stored setting key.
    /// </summary>
    const string SERVICE_URL = nameof(ConnectionOptions.ServiceUrl);
    const string CONNECTION_TYPE = nameof(ConnectionOptions.ConnectionType);
    const string CLIENT_ID = nameof(ConnectionOptions.ClientId);
    const string CLIENT_SECRET = nameof(ConnectionOptions.ClientSecret);
    const string DESKTOP_REDIRECT_URI = nameof(ConnectionOptions.RedirectUri);

    public string             Id              { get; } = "Bellerio.PEPPOL";
    public string             DisplayName     { get; } = "Bellerio PEPPOL";
    public string             Description     { get; } = "Bellerio PEPPOL Connector";
    public string?            DocumentationPath { get; }

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each import action is registered twice, once as a job import and once as a routing
        // import, with the same id and labels. The factory passes this connector to the action.
        actions.RegisterType<Sdk.Client.Actions.IJobImportDocuments, BulkImportPurchaseInvoices>(
                () => new(this),
                new("BulkImportInvoices",                //
                    "Download New Purchase Invoices",    //
                    "Download new purchase invoices from Bellerio."));
        actions.RegisterType<Sdk.Client.Actions.IRoutingImportDocuments, BulkImportPurchaseInvoices>(
                () => new(this),
                new("BulkImportInvoices",                //
                    "Download New Purchase Invoices",    //
                    "Download new purchase invoices from Bellerio."));
        actions.RegisterType<Sdk.Client.Actions.IJobImportDocuments, BulkImportPurchaseCreditNotes>(
                () => new(this),
                new(nameof(BulkImportPurchaseCreditNotes), //
                    "Download New Purchase Credit Notes",  //
                    "Download new purchase credit notes from Bellerio."));
        actions.RegisterType<Sdk.Client.Actions.IRoutingImportDocuments, BulkImportPurchaseCreditNotes>(
                () => new(this),
                new(nameof(BulkImportPurchaseCreditNotes), //
                    "Download New Purchase Credit Notes",  //
                    "Download new purchase credit notes from Bellerio."));
    }

    /// <summary>
    /// The defaults are the production service URL, the Multi-User connection type, empty
    /// credentials and a local callback for the redirect. The method returns true after hooking up
    /// the edit events below.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for Bellerio PEPPOL",
            ConnectorTextBoxValidations.None, $"{ApiDomains.PRODUCTION_URI}");
        connection_settings.AddListSetting(CONNECTION_TYPE, "Connection Type",
            "The type of connection that Bellerio has registered for PriraTor",
            ConnectorEditModes.Normal, "Multi-User",
            ConnectionTypeNames.All);
        connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the application registered on Bellerio Cloud",
            ConnectorTextBoxValidations.None, "");
        connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the application registered on Bellerio Cloud",
            "");
        connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI of the application registered on Bellerio Cloud",
            ConnectorTextBoxValidations.None, "http://localhost:5000/auth/callback");

        // Both handlers update the redirect setting's visibility, so it matches the chosen
        // connection type when the form opens and after each change.
        connection_settings.InitialisedForEdit += OnSettingsInitialised;
        connection_settings.SettingChanging    += OnSettingChanged;

        return true;
    }

    void OnSettingsInitialised(object? sender, SettingsInitialisedEventArgs e)
    {
        var connection_type = e.ActionSettings[CONNECTION_TYPE].Value;
        UpdateSettingsVisibility(e.ActionSettings, connection_type);
    }

    void OnSettingChanged(object? sender, SettingChangingEventArgs e)
    {
        // When the connection type itself is changing, the incoming NewValue is used so visibility
        // follows the value being chosen rather than the one being replaced. For any other
        // setting, the stored connection type applies.
        var connection_type = e.CurrentSetting.Id == CONNECTION_TYPE
            ? e.NewValue
            : e.ActionSettings[CONNECTION_TYPE].Value;
        UpdateSettingsVisibility(e.ActionSettings, connection_type);
    }

    void UpdateSettingsVisibility(ISettings settings, string connection_type)
    {
        // Only the exact text "Multi-User" shows the field; any other value, including null, hides
        // it.
        settings[DESKTOP_REDIRECT_URI].Visible = connection_type == "Multi-User";
    }

    /// <summary>
    /// Reads and checks every setting needed for a connection. A service URL that is not absolute,
    /// such as a bare host name without a scheme, throws ArgumentException naming the rejected
    /// value.
    /// </summary>
    static ConnectionOptions LoadSettings(ISettings action_settings)
    {
        var service_url = action_settings[SERVICE_URL].Value;
        if (!Uri.TryCreate(service_url, UriKind.Absolute, out var uri))
        {
            throw new ArgumentException($"Service URL is not formatted correctly: Value={service_url}");
        }
        return new()
        {
            ServiceUrl     = uri,
            ConnectionType = ConnectionTypeNames.Parse(action_settings[CONNECTION_TYPE].Value),
            ClientId       = action_settings[CLIENT_ID].Value!,
            ClientSecret   = action_settings[CLIENT_SECRET].Value!,
            RedirectUri    = action_settings[DESKTOP_REDIRECT_URI].Value!,
        };
    }

    /// <summary>
    /// Wraps the tuple overload for callers that only need a flag. The client comes back through
    /// the out parameter, and on failure the full exception text is logged as a user error.
    /// </summary>
    internal bool CreateClient(
        IContext context,
        ISettings connection_settings,
        out IApiClient? peppol_client)
    {
        var (ret, msg, client) = CreateClient(context, connection_settings);
        peppol_client = client;
        if (!ret)
        {
            context.LogUserErrorMessage(msg);
        }
        return ret;
    }

    (bool ret, string msg, IApiClient? client) CreateClient(
        IContext context,
        ISettings connection_settings)
    {
        // Any exception from reading the settings or creating the client is caught here, logged as
        // a warning and returned as (false, full exception text, null), so callers never see it
        // thrown.
        IApiClient? peppol_client = null;
        try
        {
            var connection_options = LoadSettings(connection_settings);
            peppol_client = context.GetService<ClientFactory>()
                                   .CreateClient(connection_options);
            return (true, string.Empty, peppol_client);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            peppol_client?.Dispose();
            return (false, ex.ToString(), null);
        }
    }

    public Integrations.Authentication.OAuth2.OAuth2AuthenticationOptions GetAuthenticationOptions(
        IContext context,
        ISettings connection_settings)
    {
        // Unlike CreateClient, a bad service URL here throws straight to the caller instead of
        // being reported as a result.
        var connectionOptions = LoadSettings(connection_settings);
        return GetAuthenticationOptionsCore(connectionOptions);
    }

    static Integrations.Authentication.OAuth2.OAuth2AuthenticationOptions GetAuthenticationOptionsCore(
        ConnectionOptions connection_options)
    {
        // Multi-User and single-user connections use different options factories; any other
        // connection type throws UnreachableException.
        return connection_options.ConnectionType switch
               {
                   ConnectionTypes.MultiUser  => new MultiUserAuthenticationOptionsFactory(connection_options).Create(),
                   ConnectionTypes.SingleUser => new SingleUserAuthenticationOptionsFactory(connection_options).Create(),
                   _  => throw new UnreachableException($"Unexpected connection type {connection_options.ConnectionType}"),
               };
    }

    /// <summary>
    /// Heartbeat and Unload do no work and always report success.
    /// </summary>
    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    public ActionResult Load(IBasicContext context, IServiceCollection services)
    {
        // Both factories are registered as scoped, so each service scope gets its own instances.
        services.AddScoped<HttpClientFactory>();
        services.AddScoped<ClientFactory>();
        return ActionResult.Success;
    }

    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }

    public async Task<(bool, string)> TestConnection(IContext context,
                                                     ISettings connection_settings,
                                                     CancellationToken cancellation_token)
    {
        // Tests the connection by creating a client and listing suppliers. The call's success flag
        // and error message become the result, with an empty string when there is no message.
        IApiClient? client = null;
        try
        {
            var (succeeded, msg, peppol_client) = CreateClient(context, connection_settings);
            client = peppol_client;
            if (!succeeded)
            {
                return (false, msg);
            }

            // The supplier list serves only as a round trip to the service; its content is
            // ignored.
            var result = await client!.Suppliers
                                      .ListAsync(cancellation_token)
                                      .ConfigureAwait(false);

            return (result.IsSuccess, result.ErrorMessage ?? string.Empty);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
        finally
        {
            // The client is disposed on every path, including failure and cancellation.
            client?.Dispose();
        }
    }
}
