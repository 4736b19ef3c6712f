/*
 * Connects the connector SDK to a content manager Service API. It registers the import, lookup and
 * upload actions and declares the connection settings, showing or hiding those settings as the
 * authentication type and grant type change. When a client is needed, CreateServiceClient reads
 * the same settings, builds Basic, Windows or OpenID Connect authentication options and has a
 * TrimClientFactory build the TrimClient. Load registers that factory as a scoped service.
 * TestConnection goes through CreateClient, makes one record-types call and disposes the client.
 * GetAuthenticationOptions reuses the OAuth parsing, so the host receives OAuth2 options for
 * OpenID Connect connections and null for the other types.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Authentication;
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Http.Authentication;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client;

/// <summary>
/// Implements the connector, authentication and connection-test SDK features. It holds no
/// per-connection state: every method takes its settings and context as arguments.
/// </summary>
internal class Connector: IConnector, IAuthenticationFeature, IConnectionTestFeature
{
  /// <summary>
  /// Setting ids are shared by SettingDefinitions, the visibility handlers and client creation.
  /// Each lookup goes through these constants, so an id must be changed here for all of them to
  /// stay in step.
  /// </summary>
  private const string SERVICE_BASE_URL       = "ServiceBaseUrl";
  private const string AUTHENTICATION_TYPE    = "AuthenticationType";
  private const string USERNAME               = "Username";
  private const string PASSWORD               = "Password";
  private const string IMPERSONATE_USER       = "ImpersonateUser";
  private const string GRANT_TYPE             = "GrantType";
  private const string CLIENT_ID              = "ClientId";
  private const string CLIENT_SECRET          = "ClientSecret";
  private const string AUTHORISATION_ENDPOINT = "AuthorisationEndpoint";
  private const string TOKEN_ENDPOINT         = "TokenEndpoint";
  private const string DESKTOP_REDIRECT_URI   = "RedirectUri";
  private const string SCOPES                 = "Scopes";

  public string Id { get; } = "QuabeVex.ContentManager";
  public string DisplayName { get; } = "AlraVia Content Manager (Service API)";
  public string Description { get; } = "Connector for AlraVia Content Manager 9.X to 24.X (requires Service API)";
  public string DocumentationPath { get; }

  /// <summary>
  /// Each factory lambda passes this connector instance to the provider it creates. The lambdas are
  /// not run here, so a provider is constructed only when the SDK invokes its factory.
  /// ImportDocumentsProvider is registered under both the job and the routing import interfaces,
  /// with the same action description.
  /// </summary>
  public void RegisterActions(IBasicContext context, IConnectorActions actions)
  {
    actions.RegisterType<Sdk.Client.Actions.IJobImportDocuments, ImportDocumentsProvider>(
      () => new ImportDocumentsProvider(this),
      new ActionDescription("BulkImportDocuments", "Bulk Import Documents", "Bulk import documents using a search query."));

    actions.RegisterType<Sdk.Client.Actions.IRoutingImportDocuments, ImportDocumentsProvider>(
      () => new ImportDocumentsProvider(this),
      new ActionDescription("BulkImportDocuments", "Bulk Import Documents", "Bulk import documents using a search query."));

    actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiLookupLocationsQueryProvider>(
      () => new KfiLookupLocationsQueryProvider(this),
      new ActionDescription("LookupLocationsQuery", "Perform a locations lookup query", "Perform a Locations Lookup Query."));

    actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiLookupRecordsQueryProvider>(
      () => new KfiLookupRecordsQueryProvider(this),
      new ActionDescription("LookupRecordsQuery", "Perform a records lookup query", "Perform a Records Lookup Query."));

    actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, NewRecordUploadProvider>(
      () => new NewRecordUploadProvider(this),
      new ActionDescription("NewRecord", "New Record", "Creates a new record."));

    actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, NewRecordVersionUploadProvider>(
      () => new NewRecordVersionUploadProvider(this),
      new ActionDescription("NewRecordVersion", "New Record Version", "Creates a new version of a record."));

    actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, NewRecordRenditionUploadProvider>(
      () => new NewRecordRenditionUploadProvider(this),
      new ActionDescription("NewRecordRendition", "New Record Rendition", "Creates a new rendition of a record."));

    actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, UpdateRecordMetadataUploadProvider>(
      () => new UpdateRecordMetadataUploadProvider(this),
      new ActionDescription("UpdateRecordMetadata", "Update Record Metadata", "Update a record's metadata."));

    actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, RemoveRevisionUploadProvider>(
      () => new RemoveRevisionUploadProvider(this),
      new ActionDescription("RemoveRevision", "Remove Record Revision", "Remove a record revision."));
  }

  /// <summary>
  /// Declares every connection setting up front. Authentication type defaults to Basic and grant
  /// type to Authorization Code, and both are read-only lists. Which settings are shown is left to
  /// the two event handlers hooked at the end.
  /// </summary>
  public bool SettingDefinitions(IContext context, ISettings connection_settings)
  {
    connection_settings.AddTextSetting(SERVICE_BASE_URL, "Service Base Url", "The Service API base url (i.e. http://contentmanager/CMServiceAPI/)");
    connection_settings.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type", "The authentication type to use when connecting to the API", ConnectorEditModes.ReadOnly, "Basic", AuthenticationTypeNames.ALL);
    connection_settings.AddTextSetting(USERNAME, USERNAME, "The login username to use when connecting to the API");
    connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "The login password");
    connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth grant type to use, default is Authorization Code.", ConnectorEditModes.ReadOnly, "Authorization Code", GrantTypeNames.ALL);
    connection_settings.AddTextSetting(AUTHORISATION_ENDPOINT, "Authorisation Endpoint", "The authorisation endpoint of the authorisation server");
    connection_settings.AddTextSetting(TOKEN_ENDPOINT, "Token Endpoint", "The token endpoint of the authorisation server");
    connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the client registered in the authorisation server");
    connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the client registered in the authorisation server");
    connection_settings.AddTextSetting(SCOPES, SCOPES, "Scopes to request from the authorisation server. Use a single whitespace to delimit scopes (e.g. openid offline_access)");
    connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI of the application registered in the authorisation server");
    connection_settings.AddTextSetting(IMPERSONATE_USER, "Impersonate User", "The user to impersonate");
    // InitialisedForEdit applies visibility for the stored values when editing starts.
    // SettingChanging reapplies it on each edit, so the form never shows fields that belong to
    // another authentication mode.
    connection_settings.InitialisedForEdit += OnSettingsInitialised;
    connection_settings.SettingChanging += OnSettingChanging;
    return true;
  }

  /// <summary>
  /// Uses the stored values of both selector settings, because no edit is pending at
  /// initialisation.
  /// </summary>
  private void OnSettingsInitialised(object? sender, SettingsInitialisedEventArgs e)
  {
    var auth_type  = AuthenticationTypeNames.ToEnum(e.ActionSettings[AUTHENTICATION_TYPE].Value);
    var grant_type = GrantTypeNames.ToEnum(e.ActionSettings[GRANT_TYPE].Value);
    UpdateSettingsVisibility(auth_type, grant_type, e.ActionSettings);
  }

  /// <summary>
  /// The setting being edited supplies its value from e.NewValue, and the other selector is read
  /// from the collection. Changes to any other setting leave visibility as it is.
  /// </summary>
  private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
  {
    switch (e.CurrentSetting.Id)
    {
      case AUTHENTICATION_TYPE:
      {
        var auth_type  = AuthenticationTypeNames.ToEnum(e.NewValue);
        var grant_type = GrantTypeNames.ToEnum(e.ActionSettings[GRANT_TYPE].Value);
        UpdateSettingsVisibility(auth_type, grant_type, e.ActionSettings);
        break;
      }
      case GRANT_TYPE:
      {
        var auth_type  = AuthenticationTypeNames.ToEnum(e.ActionSettings[AUTHENTICATION_TYPE].Value);
        var grant_type = GrantTypeNames.ToEnum(e.NewValue);
        UpdateSettingsVisibility(auth_type, grant_type, e.ActionSettings);
        break;
      }
    }
  }

  /// <summary>
  /// Hides every setting first and then shows only those the chosen mode needs, so any setting not
  /// named below stays hidden. For example, OpenIdConnect with ClientCredentials shows eight
  /// settings: base URL, authentication type, impersonate user, grant type, client ID, scopes,
  /// token endpoint and client secret. The authorisation endpoint and redirect URI stay hidden.
  /// Hiding a setting does not clear its value.
  /// </summary>
  private void UpdateSettingsVisibility(AuthenticationTypes authentication_type,
                                        OAuth2GrantTypes    grant_type,
                                        ISettings           settings)
  {
    foreach (var setting in settings)
    {
      setting.Visible = false;
    }

    settings[SERVICE_BASE_URL].Visible      = true;
    settings[AUTHENTICATION_TYPE].Visible   = true;
    settings[IMPERSONATE_USER].Visible      = true;

    switch (authentication_type)
    {
      case AuthenticationTypes.Basic:
      case AuthenticationTypes.Windows:
      {
        settings[USERNAME].Visible = true;
        settings[PASSWORD].Visible = true;
        break;
      }
      case AuthenticationTypes.OpenIdConnect:
      {
        settings[GRANT_TYPE].Visible = true;
        settings[CLIENT_ID].Visible  = true;
        settings[SCOPES].Visible     = true;

        // A grant type other than the two handled here shows only grant type, client ID and scopes
        // beyond the common settings.
        switch (grant_type)
        {
          case OAuth2GrantTypes.AuthorizationCode:
          {
            settings[AUTHORISATION_ENDPOINT].Visible = true;
            settings[TOKEN_ENDPOINT].Visible         = true;
            settings[CLIENT_SECRET].Visible          = true;
            settings[DESKTOP_REDIRECT_URI].Visible   = true;
            break;
          }

          case OAuth2GrantTypes.ClientCredentials:
          {
            settings[TOKEN_ENDPOINT].Visible = true;
            settings[CLIENT_SECRET].Visible  = true;
            break;
          }
        }
        break;
      }
    }
  }

  /// <summary>
  /// Reports success without contacting the service.
  /// </summary>
  public ActionResult Heartbeat(IBasicContext context)
    => ActionResult.Success;

  /// <summary>
  /// Wraps CreateServiceClient so that a construction failure becomes a false result instead of an
  /// exception. The error text is the full ex.ToString(), including the stack trace, not just the
  /// message.
  /// </summary>
  private (bool success, string error_message, TrimClient? client) CreateClient(IContext context, ISettings connection_settings)
  {
    TrimClient? client = null;
    try
    {
      client = CreateServiceClient(context, connection_settings);
      return (true, string.Empty, client);
    }
    catch (Exception ex)
    {
      context.Logger.LogError("Create TRIM client failed. Ex={ex}", ex);
      client?.Dispose();
      return (false, ex.ToString(), null);
    }
  }

  /// <summary>
  /// Throws on bad settings, for example a missing or invalid endpoint from ParseUriSetting. Only
  /// the impersonate user value goes through ReplacePlaceholders; the base URL is passed on exactly
  /// as stored.
  /// </summary>
  public TrimClient CreateServiceClient(IContext context, ISettings connection_settings)
  {
    var base_uri = connection_settings[SERVICE_BASE_URL].Value;
    var impersonate_user = context.ReplacePlaceholders(connection_settings[IMPERSONATE_USER].Value);
    var authentication_type = AuthenticationTypeNames.ToEnum(connection_settings[AUTHENTICATION_TYPE].Value);
    IAuthenticationOptions authentication_options = authentication_type switch
    {
      AuthenticationTypes.Basic             => GetBasicAuthenticationOptions(connection_settings, context.Logger),
      AuthenticationTypes.Windows           => GetWindowsAuthenticationOptions(connection_settings, context.Logger),
      AuthenticationTypes.OpenIdConnect     => GetOidcAuthenticationOptions(connection_settings, context),
      // default case that might be hit if new authentication type is added, but not handled in this switch statement
      _                                     => throw new UnreachableException($"Authentication type '{authentication_type}' is not supported")
    };
    var options = new TrimClientOptions()
    {
      BaseUrl = base_uri,
      ImpersonateUser = impersonate_user,
      AuthenticationOptions = authentication_options
      
    };
    // Logs only the base URL; the credentials are logged, at most, as a username by the option
    // builders.
    context.Logger.LogInformation("Creating service client: BaseUri='{base_uri}'", base_uri);
    // Resolves the factory from the context's services, which needs the scoped registration made
    // in Load.
    return context.GetService<TrimClientFactory>().Create(options);
  }

  /// <summary>
  /// Passes the username and password through unchanged and logs only the username.
  /// </summary>
  private static BasicAuthenticationOptions GetBasicAuthenticationOptions(ISettings connection_settings, ILogger logger)
  {
    var username = connection_settings[USERNAME].Value;
    var password = connection_settings[PASSWORD].Value;
    logger.LogInformation("Using Basic authentication: Username='{username}'", username);
    return new BasicAuthenticationOptions
    {
      Username = username,
      Password = password,
    };
  }

  /// <summary>
  /// An empty or null username selects CredentialCache.DefaultCredentials, the credentials of the
  /// running process, and the password setting is then ignored.
  /// </summary>
  private static WindowsAuthenticationOptions GetWindowsAuthenticationOptions(ISettings connection_settings, ILogger logger)
  {
    var username = connection_settings[USERNAME].Value;
    var password = connection_settings[PASSWORD].Value;
    if (string.IsNullOrEmpty(username))
    {
      logger.LogInformation("Using Windows authentication with default credentials");
      return new WindowsAuthenticationOptions
      {
        Credentials = CredentialCache.DefaultCredentials,
      };
    }

    logger.LogInformation("Using Windows authentication: Username='{username}'", username);
    return new WindowsAuthenticationOptions
    {
      Credentials = new NetworkCredential(username, password),
    };
  }

  /// <summary>
  /// Builds the OAuth2 handler through the registered factory and wraps it in a bearer-token
  /// handler. ClientCredentials sends the access token; every other grant type sends the ID token.
  /// </summary>
  private static OidcAuthenticationOptions GetOidcAuthenticationOptions(ISettings connection_settings, IContext context)
  {
    var options = ParseOAuthAuthenticationOptions(connection_settings);
    var handler = context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(options);
    var token_type = options.GrantType == OAuth2GrantTypes.ClientCredentials
      ? BearerTokenTypes.AccessToken
      : BearerTokenTypes.IdToken;
    var bearer_handler = new BearerTokenAuthenticationHandler(handler, token_type, context.Logger);
    return new OidcAuthenticationOptions
    {
      AuthenticationHandler = bearer_handler,
    };
  }

  /// <summary>
  /// Grant type decides which endpoints are required. AuthorizationCode requires both,
  /// ClientCredentials only the token endpoint, and DeviceCode neither, so a blank endpoint becomes
  /// null. Scopes are split on single spaces: "openid offline_access" gives two entries, a double
  /// space yields an empty entry, and an unset value gives null.
  /// </summary>
  private static OAuth2AuthenticationOptions ParseOAuthAuthenticationOptions(ISettings connection_settings)
  {
    var grant_type = GrantTypeNames.ToEnum(connection_settings[GRANT_TYPE].Value);
    // Only authorization code needs an authorisation endpoint. Every grant except device
    // code needs a token endpoint, so client credentials needs only the token endpoint.
    var require_authorization_endpoint = grant_type == OAuth2GrantTypes.AuthorizationCode;
    var require_token_endpoint = grant_type != OAuth2GrantTypes.DeviceCode;
    var token_endpoint_uri = ParseUriSetting(connection_settings[TOKEN_ENDPOINT], require_token_endpoint);
    // Reuse of refresh tokens is turned on only when GoogleOAuth.IsKnownTokenEndpoint accepts the
    // parsed token endpoint, which may be null here.
    var reuse_refresh_tokens = GoogleOAuth.IsKnownTokenEndpoint(token_endpoint_uri);
    if (reuse_refresh_tokens)
      GoogleOAuth.GenerateAdditionalParameters(); // https://developers.google.com/identity/protocols/oauth2/web-server#offline
    return new OAuth2AuthenticationOptions
    {
      GrantType                = grant_type,
      AuthorizationEndpointUri = ParseUriSetting(connection_settings[AUTHORISATION_ENDPOINT], require_authorization_endpoint),
      TokenEndpointUri         = token_endpoint_uri,
      DesktopRedirectUri       = connection_settings[DESKTOP_REDIRECT_URI].Value,
      ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretPost,
      ClientId                   = connection_settings[CLIENT_ID].Value!,
      ClientSecret               = connection_settings[CLIENT_SECRET].Value,
      Scope                      = connection_settings[SCOPES].Value?.Split(' '),
      ReuseRefreshTokens         = reuse_refresh_tokens,
    };
  }

  private static Uri? ParseUriSetting(ISetting setting, [NotNullWhen(true)] bool required)
  {
    if (string.IsNullOrEmpty(setting.Value))
    {
      if (!required)
        return null;
      throw new Exception($"{setting.DisplayName} is required");
    }
    if (Uri.TryCreate(setting.Value, UriKind.Absolute, out var uri))
      return uri;
    throw new Exception($"{setting.DisplayName} value '{setting.Value}' is not a valid URL");
  }

  /// <summary>
  /// Registers the shared UI services and a scoped TrimClientFactory, which CreateServiceClient
  /// resolves from the context.
  /// </summary>
  public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
  {
    service_collection.AddSharedUI();
    service_collection.AddScoped<TrimClientFactory>();
    return ActionResult.Success;
  }

  /// <summary>
  /// Nothing is released because Load holds no resources of its own.
  /// </summary>
  public ActionResult Unload(IBasicContext context)
    => ActionResult.Success;


  /// <summary>
  /// Returns null for non-OpenID Connect types and also when parsing fails. The failure is logged,
  /// so a missing required endpoint shows up here as null, not as an exception.
  /// </summary>
  public OAuth2AuthenticationOptions? GetAuthenticationOptions(IContext context, ISettings connection_settings)
  {
    try 
    {
      var authentication_type = AuthenticationTypeNames.ToEnum(connection_settings[AUTHENTICATION_TYPE].Value);
      if (authentication_type == AuthenticationTypes.OpenIdConnect) 
      {
        return ParseOAuthAuthenticationOptions(connection_settings);
      }
      else {
        return null;
      }
    }
    catch (Exception ex)
    {
      context.Logger.LogError("Get authentication options failed. Ex={ex}", ex);
      return null;
    }
  }
  /// <summary>
  /// Cancellation is rethrown so the caller sees it, while any other failure is logged and returned
  /// as its message. The finally block disposes the client whenever one was created, including on
  /// the early return.
  /// </summary>
  public async Task<(bool, string?)> TestConnection(
    IContext          context,
    ISettings         connection_settings,
    CancellationToken cancellation_token
  )
  {
    TrimClient? client = null;
    try
    {
      var (success, error_message, trim_client) = CreateClient(context, connection_settings);
      client = trim_client;
      if (!success)
      {
        return (false, error_message);
      }
      // Fetches the record types only to prove the connection and credentials work, and the result
      // is discarded. A true success flag from CreateClient means trim_client was set.
      await client!.GetRecordTypesAsync(cancellation_token).ConfigureAwait(false);
      return (true, string.Empty);
    }
    catch (OperationCanceledException)
    {
      throw;
    }
    catch (Exception ex)
    {
      context.Logger.LogError("Test connection failed. Ex={ex}", ex);
      return (false, ex.Message);
    }
    finally
    {
      client?.Dispose();
    }
  }
}
