/*
 * Registers the connector's actions, defines its connection settings and builds ClientWrapper
 * instances from those settings. CreateClient validates the settings in a fixed order. It then
 * either reuses the single cached ClientSession when endpoint, authentication type, username,
 * password and vault name all match, or connects afresh through ClientHelper.ConnectToVault and
 * caches the new session. Each action is created with this connector, so all of them share that
 * one cached session. TestConnection builds a client and lists vaults; Heartbeat, Load and Unload
 * do little beyond returning Success.
 */
using PriraTor.Connectors.CyviRel.Lib;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;

namespace PriraTor.Connectors.CyviRel.Client;

internal class Connector : IConnector, IConnectionTestFeature
{
    public string Id { get; } = "CyviRel";
    public string DisplayName { get; } = "M-Files";
    public string Description { get; } = "PriraTor Connector for M-Files ECM";

    public string DocumentationPath { get; } = $"https://docs.prirator.example/prirator-desktop-server/{Version.Major}.{Version.Minor}/m-files";
    /// <summary>
    /// Assembly version; its major and minor parts are built into DocumentationPath.
    /// </summary>
    private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each factory passes this connector, so every action instance uses the same _lastSession
        // cache. The two IKfiBrowse registrations are told apart by their ids; the import and
        // upload actions get empty descriptions.
        actions.RegisterType<PriraTor.Connectors.Sdk.Client.Actions.IJobImportDocument, Actions.JobImportDocumentProvider>(() => new Actions.JobImportDocumentProvider(this), new ActionDescription(string.Empty, string.Empty));
        actions.RegisterType<PriraTor.Connectors.Sdk.Client.Actions.IKfiBrowse, Actions.VaultObjectsSearch>(() => new Actions.VaultObjectsSearch(this), new ActionDescription("SearchVaultObjects", "Search Vault Objects", "Search for Vault Objects."));
        actions.RegisterType<PriraTor.Connectors.Sdk.Client.Actions.IKfiBrowse, Actions.VaultObjectLookup>(() => new Actions.VaultObjectLookup(this), new ActionDescription("LookupVaultObjectProperties", "Lookup Vault Object Properties", "Lookup properties of Vault Objects."));
        actions.RegisterType<PriraTor.Connectors.Sdk.Client.Actions.IUploadDocument, Actions.UploadDocumentProvider>(() => new Actions.UploadDocumentProvider(this), new ActionDescription(string.Empty, string.Empty));
    }

    private const string SERVICE_URL = "ServiceUrl";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string AUTHENTICATION_TYPE = "AuthenticationType";
    private const string CREDENTIALS = "Credentials";
    private const string WINDOWS = "Windows";
    /// <summary>
    /// Values offered in the Authentication Type list; CreateClient maps exactly these two strings
    /// and rejects any other.
    /// </summary>
    private readonly string[] AUTHENTICATION_TYPES = new string[] { CREDENTIALS, WINDOWS };
    private const string VAULT_NAME = "VaultName";
    private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

    /// <summary>
    /// Most recent successful session, kept for reuse by CreateClient.
    /// </summary>
    private ClientSession? _lastSession;

    public bool SettingDefinitions(IContext context, PriraTor.Connectors.Sdk.Client.ISettings connection_settings)
    {
        connection_settings.AddTextSetting(id: SERVICE_URL, display_name: "Service URL", tooltip: @"The M-Files Web Service endpoint URL (i.e. ""http://m-files-server/M-Files/REST/"").", textbox_validation: ConnectorTextBoxValidations.None, default_value: string.Empty);
        connection_settings.AddListSetting(id: AUTHENTICATION_TYPE, display_name: "Authentication Type", tooltip: "The authentication type. Use Credentials to login as an M-Files user, or Windows to login as a Windows user.", edit_mode: ConnectorEditModes.Single, default_value: CREDENTIALS, lookup_values: AUTHENTICATION_TYPES);
        connection_settings.AddTextSetting(id: USERNAME, display_name: "User", tooltip: "The login username", textbox_validation: ConnectorTextBoxValidations.None, default_value: string.Empty);
        connection_settings.AddPasswordSetting(id: PASSWORD, display_name: "Password", tooltip: "The login password", default_value: string.Empty);
        connection_settings.AddTextSetting(id: VAULT_NAME, display_name: "Vault", tooltip: "Enter the M-Files Vault name", textbox_validation: ConnectorTextBoxValidations.None, default_value: string.Empty);
        connection_settings.AddCheckBoxSetting(id: IGNORE_SSL_CERT_ERRORS, display_name: "Ignore SSL Certificate Errors", tooltip: "Ignore SSL certificate validation errors. Not recommended", checked_value: "true", unchecked_value: "false", checked_by_default: false);

        return true;
    }

    /// <summary>
    /// Variant for callers that need only a flag: the failure message is shown to the user, and
    /// client_wrapper is null on failure despite the null-forgiving assignment, so callers must
    /// check the result first.
    /// </summary>
    internal bool CreateClient(IContext context, PriraTor.Connectors.Sdk.Client.ISettings connection_settings, out ClientWrapper client_wrapper)
    {
        var (success, message, wrapper) = CreateClient(context, connection_settings);
        client_wrapper = wrapper!;

        if (!success)
        {
            context.LogUserErrorMessage(message);
        }

        return success;
    }

    /// <summary>
    /// Checks, in order, URL present, URL absolute, username, password, vault name and
    /// authentication type, and returns the first failure with a user-facing message. Username and
    /// password are required for both authentication types. Exceptions become a failure carrying
    /// the full exception text.
    /// </summary>
    internal (bool success, string message, ClientWrapper? client_wrapper) CreateClient(IContext context, PriraTor.Connectors.Sdk.Client.ISettings connection_settings)
    {
        try
        {
            var serviceUrl = connection_settings[SERVICE_URL].Value;
            if (string.IsNullOrEmpty(serviceUrl))
            {
                context.Logger.LogWarning("Service URL is required");
                return (false, "Service URL is required", null);
            }

            // Only absolute URIs pass; a relative value such as "/REST/" fails here.
            if(!Uri.TryCreate(serviceUrl, UriKind.Absolute, out var endpointUri))
            {
                context.Logger.LogWarning("Service URL is not valid: Value={Value}", serviceUrl);
                return (false, "Service URL is not valid: Value=" + serviceUrl, null);
            }

            var username = connection_settings[USERNAME].Value;
            if (string.IsNullOrEmpty(username))
            {
                context.Logger.LogWarning("Username is required");
                return (false, "Username is required", null);
            }

            var password = connection_settings[PASSWORD].Value;
            if (string.IsNullOrEmpty(password))
            {
                context.Logger.LogWarning("Password is required");
                return (false, "Password is required", null);
            }

            var vaultName = connection_settings[VAULT_NAME].Value;
            if (string.IsNullOrEmpty(vaultName))
            {
                context.Logger.LogWarning("Vault Name is required");
                return (false, "Vault Name is required", null);
            }

            var authenticationTypeSetting = connection_settings[AUTHENTICATION_TYPE].Value;
            MFAuthType authenticationType;
            switch (authenticationTypeSetting)
            {
                case CREDENTIALS:
                    authenticationType = MFAuthType.MFAuthTypeSpecificCyviRelUser;
                    break;
                case WINDOWS:
                    authenticationType = MFAuthType.MFAuthTypeSpecificWindowsUser;
                    break;
                default:
                    context.Logger.LogWarning("Invalid authentication type: {AuthenticationType}", authenticationTypeSetting);
                    return (false, "Invalid authentication type: " + authenticationTypeSetting, null);
            }

            // Not part of the session match below: a reused session still picks up the current
            // value when its client is rebuilt.
            var ignoreSslErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked;

            // Prevent reuse of session if any parameter changes
            if (_lastSession is not null 
                && Uri.Compare(endpointUri, _lastSession.EndpointUri, UriComponents.SchemeAndServer | UriComponents.PathAndQuery, UriFormat.SafeUnescaped, StringComparison.CurrentCultureIgnoreCase) == 0
                && authenticationType == _lastSession.AuthenticationType
                && string.Equals(username, _lastSession.Username, StringComparison.InvariantCultureIgnoreCase)
                && string.Equals(password, _lastSession.Password, StringComparison.InvariantCulture)
                )
            {
                // Within a match on endpoint, type and credentials, the vault name is checked
                // separately; a different vault falls through to a new connection. The endpoint
                // comparison ignores case and covers scheme, server, path and query; usernames and
                // vault names ignore case, passwords do not.
                if (string.Equals(vaultName, _lastSession.Vault?.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    context.Logger.LogInformation("Using existing session: EndpointUrl={EndpointUrl}, AuthenticationType={AuthenticationType}, Username={Username}, VaultName={VaultName}",
                        _lastSession.EndpointUri, _lastSession.AuthenticationType, _lastSession.Username, _lastSession.Vault?.Name);

                    // A new web service client is built per call from the cached endpoint and
                    // vault authentication, without calling ConnectToVault again.
                    var factory = new global::CyviRel.WebApi.MfwsClientFactory(context.Logger);
                    var mfws = factory.Create(_lastSession.EndpointUri, ignoreSslErrors, _lastSession.Vault?.Authentication);
                    var clientWrapper = new ClientWrapper(context.Logger, mfws, _lastSession);
                    return (true, string.Empty, clientWrapper);
                }
            }

            // Cleared before connecting, and in the catch below, so a failed attempt never leaves
            // an older session cached.
            _lastSession = null;
            if (ClientHelper.ConnectToVault(context.Logger,
                    endpointUri,
                    authenticationType,
                    username, password,
                    vaultName,
                    ignoreSslErrors,
                    out var cw,
                    out var message))
            {
                _lastSession = cw.Session;
                return (true, string.Empty, cw);
            }

            return (false, message, null);
        }
        catch (Exception ex)
        {
            _lastSession = null;
            context.Logger.LogWarning(ex, ex.ToString());
            return (false, ex.ToString(), null);
        }
    }

    /// <summary>
    /// Reports Success without contacting the server.
    /// </summary>
    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        // Registers the shared UI services with the host's service collection.
        service_collection.AddSharedUI();

        return ActionResult.Success;
    }

    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// Not async: results are wrapped with Task.FromResult, and a rethrown
    /// OperationCanceledException leaves the method directly rather than through the returned task.
    /// </summary>
    public Task<(bool, string)> TestConnection(IContext context, PriraTor.Connectors.Sdk.Client.ISettings connection_settings, CancellationToken cancellation_token)
    {
        try
        {
            var (success, message, client) = CreateClient(context, connection_settings);
            if (!success)
            {
                return Task.FromResult<(bool success, string message)>((false, message));
            }

            // Listing vaults makes a server call beyond client creation; the result itself is
            // discarded.
            _ = client!.GetVaults();

            return Task.FromResult<(bool success, string message)>((true, string.Empty));
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            // Here only ex.Message is returned, whereas failures from CreateClient carry the full
            // exception text.
            return Task.FromResult<(bool success, string message)>((false, ex.Message));
        }
    }
}
