/*
 * Exposes Dropbox as a connector: it registers the import, output, browse and upload actions,
 * declares the connection settings and builds an authenticated Dropbox client from them. Stored
 * settings go through LoadSettings into a ConnectionSettings. GetAuthenticationOptions turns that
 * into OAuth2 options, which feed an OAuthSession and then a DropboxClient that CreateClient
 * connects synchronously. During settings editing, two event handlers show or hide the custom
 * client fields depending on the chosen OAuth registration. TestConnection reuses CreateClient and
 * then fetches the current account, rethrowing cancellation and turning other failures into a
 * false result.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Providers.Folder;
using PriraTor.Integrations.Authentication;
using PriraTor.Connectors.Dropbox.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Client;

public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
{
    public string? DocumentationPath { get; }

    /// <summary>
    /// Keys under which settings are declared and read back; LoadSettings, the visibility handlers
    /// and SettingDefinitions must all use the same strings.
    /// </summary>
    private const string OAUTH_REGISTRATION = "OAuthRegistration";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string DESKTOP_REDIRECT_URI = "RedirectUri";
    private const string AUTHORISATION_TYPE = "AuthorisationType";
    private const string IMPLICIT = "Implicit";
    /// <summary>
    /// List choices for the authorisation type. They must match IMPLICIT and AUTHORIZATION_CODE
    /// exactly, or GrantTypeFromName throws when a saved choice is loaded.
    /// </summary>
    private static readonly string[] AUTHORISATION_TYPES = ["Authorization Code", "Implicit"];
    private const string AUTHORIZATION_CODE = "Authorization Code";

    private const string INBUILT = "Inbuilt";
    private const string CUSTOM = "Custom";
    /// <summary>
    /// Choices for the registration list; UpdateAuthSettingsVisibility and GetAuthenticationOptions
    /// compare stored values against INBUILT and CUSTOM.
    /// </summary>
    private static readonly string[] OAUTH_REGISTRATIONS = ["Inbuilt", "Custom"];

    public string Id { get; } = "Dropbox";

    public string DisplayName { get; } = "Dropbox";

    public string Description { get; } = "Dropbox Connector";

    /// <summary>
    /// Each registration pairs an action interface with a factory that hands this connector to
    /// every new action instance. BrowseFolders and BrowseDocuments both register under
    /// IAsyncKfiBrowse and differ only in their descriptions.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<Sdk.Client.Actions.IJobImportDocument, JobImportDocument>(
            () => new JobImportDocument(this),
            new Sdk.ActionDescription("ImportDocument", "Import Document", "Import a Document for processing.")
        );

        actions.RegisterType<Sdk.Client.Actions.IJobImportDocuments, JobImportDocuments>(
            () => new JobImportDocuments(this),
            new Sdk.ActionDescription("ImportDocuments", "Import Documents", "Import Documents for processing.")
        );

        actions.RegisterType<IAsyncKfiBrowse, BrowseFolders>(
            () => new BrowseFolders(this),
            new Sdk.ActionDescription("BrowseFolders", "Browse or search Folders", "Browse or search for a Folder.")
        );
        actions.RegisterType<IAsyncKfiBrowse, BrowseDocuments>(
            () => new BrowseDocuments(this),
            new Sdk.ActionDescription("BrowseDocuments", "Browse or search Documents", "Browse for a Document")
        );
        actions.RegisterType<Sdk.Client.Actions.IJobOutputDocument, JobOutputDocument>(
           () => new JobOutputDocument(this),
            new Sdk.ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping.")
        );
        actions.RegisterType<Sdk.Client.Actions.IRoutingImportDocuments, RoutingImportDocuments>(
            () => new RoutingImportDocuments(this),
            new Sdk.ActionDescription("RouteImportDocuments", "Route Import Documents", "Import Documents using Routing.")
        );
        actions.RegisterType<Sdk.Client.Actions.IRoutingOutputDocument, RoutingOutputDocument>(
            () => new RoutingOutputDocument(this),
            new Sdk.ActionDescription("RouteOutputDocument", "Route Output Document", "Output Document using Routing.")
        );
        actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(
            () => new DocumentUpload(this),
            new Sdk.ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document.")
        );
    }

    /// <summary>
    /// Subscribes the two visibility handlers, then declares the five settings. The registration
    /// and authorisation type lists use ConnectorEditModes.NewConnection, and both default to the
    /// first behaviour named in their descriptions (Inbuilt, Implicit). Always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.InitialisedForEdit += OnInitialiseSettings;
        setting_definitions.SettingChanging += OnSettingChanging;

        setting_definitions.AddListSetting(OAUTH_REGISTRATION,
            "OAuth Registration",
            "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.",
            ConnectorEditModes.NewConnection,
            INBUILT, OAUTH_REGISTRATIONS);

        setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for Dropbox");
        setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for Dropbox");
        // Pre-filled with DropboxConstants.DESKTOP_REDIRECT_URL and validated with AnyValue, so
        // any text is accepted here.
        setting_definitions.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI (localhost only)", ConnectorTextBoxValidations.AnyValue, DropboxConstants.DESKTOP_REDIRECT_URL);
  
        setting_definitions.AddListSetting(AUTHORISATION_TYPE,
            "Authorisation Type",
            "The OAuth authorisation type to use, default is Implicit. Only use Authorization Code for background tasks (such as Routing) where UI interaction is not possible",
            ConnectorEditModes.NewConnection,
            IMPLICIT, AUTHORISATION_TYPES);

        return true;
    }

    /// <summary>
    /// Reads every setting by key. The authorisation type is converted at once, so an unrecognised
    /// stored value makes loading throw rather than fall back to the record's AuthorizationCode
    /// default.
    /// </summary>
    private static ConnectionSettings LoadSettings(ISettings action_settings)
    {
        ConnectionSettings settings = new()
        {
            OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value,
            ClientId = action_settings[CLIENT_ID].Value,
            ClientSecret = action_settings[CLIENT_SECRET].Value,
            RedirectUri = action_settings[DESKTOP_REDIRECT_URI].Value,
            GrantType = GrantTypeFromName(action_settings[AUTHORISATION_TYPE].Value)
        };
        return settings;
    }

    /// <summary>
    /// Exact, case-sensitive string match against the list choices: "Implicit" gives Implicit, but
    /// "implicit" or null throws ArgumentException.
    /// </summary>
    private static OAuth2GrantTypes GrantTypeFromName(string name) => name switch
    {
        IMPLICIT => OAuth2GrantTypes.Implicit,
        AUTHORIZATION_CODE => OAuth2GrantTypes.AuthorizationCode,
        _ => throw new ArgumentException($"OAuth grant type '{name}' not supported"),
    };

    public ActionResult Heartbeat(IBasicContext context) => ActionResult.Success;

    /// <summary>
    /// Calls AddSharedUI on the host's service collection while loading, then reports Success.
    /// </summary>
    public ActionResult Load(IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();
        return ActionResult.Success;
    }

    public ActionResult Unload(IBasicContext context) => ActionResult.Success;

    /// <summary>
    /// Wrapper for callers that want a bool. On failure it logs the error message for the user, and
    /// rest_client is null if building the client threw.
    /// </summary>
    internal bool CreateClient(IContext context, ISettings connection_settings, out IDropboxClient rest_client)
    {
        (bool status, string error_message, rest_client) = CreateClient(context, connection_settings);
        if (!status)
        {
            context.LogUserErrorMessage(error_message);
        }
        return status;
    }

    /// <summary>
    /// Resolves the OAuth2 handler factory from the context, wraps the handler in an OAuthSession
    /// and builds a DropboxClient on it, then connects. Any exception, including one from
    /// GetAuthenticationOptions on a bad authorisation type, is logged as a warning and returned as
    /// (false, full exception text, null). A connect that fails without throwing still returns the
    /// client along with its error message.
    /// </summary>
    internal (bool, string, IDropboxClient?) CreateClient(IContext context, ISettings connection_settings)
    {
        try
        {
            var authentication_handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
            Integrations.Authentication.OAuth2.OAuth2AuthenticationOptions oAuthentication_options = GetAuthenticationOptions(context, connection_settings);
            OAuthSession session = new(authentication_handler_factory.Create(oAuthentication_options));
            DropboxClient client = new(context.Logger, session);

            // Blocks the calling thread until ConnectAsync completes, because this method is
            // synchronous.
            var client_result = client.ConnectAsync().GetAwaiter().GetResult();

            if (client_result.Success)
            {
                context.Logger.LogInformation("Connection successful");
            }
            return new(client_result.Success, client_result.ErrorMessage, client);
        } catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            return new(false, e.ToString(), null);
        }
    }

    /// <summary>
    /// Only a change to the registration list affects visibility. The handler passes e.NewValue
    /// rather than reading the setting's stored value.
    /// </summary>
    private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
    {
        if (e.CurrentSetting.Id == OAUTH_REGISTRATION)
        {
            UpdateAuthSettingsVisibility(e.NewValue, e.ActionSettings);
        }
    }

    //When settings are initialised for editing, set the visibility of the appropriate settings
    private void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
    {
        UpdateAuthSettingsVisibility(e.ActionSettings[OAUTH_REGISTRATION].Value, e.ActionSettings);
    }

    /// <summary>
    /// Inbuilt hides the client ID, client secret and redirect URI, and Custom shows them. Any
    /// other value, such as null, leaves visibility as it was.
    /// </summary>
    private static void UpdateAuthSettingsVisibility(string authentication_type, ISettings connection_settings)
    {
        switch(authentication_type) 
        {
            case INBUILT:
                connection_settings[CLIENT_ID].Visible = false;
                connection_settings[CLIENT_SECRET].Visible = false;
                connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
                break;

            case CUSTOM:
                connection_settings[CLIENT_ID].Visible = true;
                connection_settings[CLIENT_SECRET].Visible = true;
                connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Both branches use the same Dropbox endpoints, grant type, redirect URI and POST client
    /// authentication. They differ only in where the client ID and secret come from:
    /// DropboxConstants when the registration is Inbuilt, otherwise the settings. A null or
    /// unrecognised registration takes the settings path. The redirect URI is read from settings
    /// even for Inbuilt, where its field is hidden but keeps its value.
    /// </summary>
    public Integrations.Authentication.OAuth2.OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
    {
        ConnectionSettings settings = LoadSettings(connection_settings);
        if (settings.OAuthRegistration == INBUILT)
        {
            return new Integrations.Authentication.OAuth2.OAuth2AuthenticationOptions
            {
                GrantType = settings.GrantType,
                AuthorizationEndpointUri = new Uri(DropboxConstants.AUTHORISATION_ENDPOINT),
                TokenEndpointUri = new Uri(DropboxConstants.TOKEN_ENDPOINT),
                DesktopRedirectUri = settings.RedirectUri,
                ClientAuthenticationMethod = ClientAuthenticationMethods.PostMethod,
                ClientId = DropboxConstants.CLIENT_ID,
                ClientSecret = DropboxConstants.CLIENT_SECRET
            };

        }
        return new Integrations.Authentication.OAuth2.OAuth2AuthenticationOptions
        {
            GrantType = settings.GrantType,
            AuthorizationEndpointUri = new Uri(DropboxConstants.AUTHORISATION_ENDPOINT),
            TokenEndpointUri = new Uri(DropboxConstants.TOKEN_ENDPOINT),
            DesktopRedirectUri = settings.RedirectUri,
            ClientAuthenticationMethod = ClientAuthenticationMethods.PostMethod,
            ClientId = settings.ClientId,
            ClientSecret = settings.ClientSecret
        };
    }

    /// <summary>
    /// Cancellation reaches the caller as OperationCanceledException, whether the token fires or
    /// the account lookup reports Cancelled. Every other exception becomes (false, message).
    /// </summary>
    public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
    {
        try
        {
            var (status, error_message, client) = CreateClient(context, connection_settings);
            if (!status)
            {
                return (false, error_message);
            }

            // Reached only when CreateClient succeeded, so the client is non-null here. The
            // account request goes beyond connecting and checks that an authorised call returns a
            // result.
            var account_result = await client.GetCurrentAccountAsync(cancellation_token).ConfigureAwait(false);
            if (account_result.Cancelled)
            {
                throw new OperationCanceledException(account_result.ErrorMessage);
            }
            return (account_result.Success, account_result.ErrorMessage);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            return (false, e.Message);
        }
    }
}
