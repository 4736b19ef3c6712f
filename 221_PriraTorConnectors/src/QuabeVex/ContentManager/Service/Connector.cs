/*
 * Registers the download, browse, search and upload actions, declares the connection settings and
 * turns those settings into an authenticated service client on demand. Every provider is built
 * with a reference to this instance and calls CreateServiceClient for each request. That method
 * reads the base URL, the user to impersonate and the authentication type, picks Basic or Windows
 * credentials and asks the factory registered in Load for a client. CheckUserAuth uses the same
 * path and treats a successful version call as proof that the settings and credentials work.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Authentication;
using PriraTor.Connectors.QuabeVex.ContentManager.Client;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using ServiceStack;
using System;
using System.Diagnostics;
using System.Net;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service;

internal class Connector : IConnector
{
    /// <summary>
    /// These are the keys under which the connection settings are stored and later read back by
    /// CreateServiceClient and the credential helpers.
    /// </summary>
    private const string SERVICE_BASE_URL = "ServiceBaseUrl";
    private const string AUTHENTICATION_TYPE = "AuthenticationType";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string IMPERSONATE_USER = "ImpersonateUser";    
    private const string BASIC = "Basic";
    private const string WINDOWS = "Windows";

    /// <summary>
    /// These are the choices for the authentication type list, with BASIC as the default. A value
    /// that CreateServiceClient's switch does not handle ends in UnreachableException.
    /// </summary>
    private readonly string[] AUTHENTICATION_TYPES = new[] { BASIC, WINDOWS };

    public string Id { get; } = "QuabeVex.ContentManager";

    public string DisplayName { get; } = "AlraVia Content Manager (Service API)";

    public string Description { get; } = "Connector for AlraVia Content Manager (requires Service API)";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each registration pairs an action interface with its provider, a factory that passes
        // this connector in, and an action id. Several ISearch and IUpload providers exist side by
        // side and are told apart by that id.
        actions.RegisterType<Sdk.Service.Actions.IDownload, DocumentDownloadProvider>(
            () => new DocumentDownloadProvider(this),
            new Sdk.ActionDescription(
                "DownloadDocument",
                "Download Document",
                "Download a document."
            )
        );

        actions.RegisterType<Sdk.Service.Actions.IBrowse, RecordBrowseProvider>(
            () => new RecordBrowseProvider(this),
            new Sdk.ActionDescription(
                "BrowseRecords",
                "Browse for Record",
                "Browse for a record."
            )
        );

        actions.RegisterType<Sdk.Service.Actions.ISearch, RecordSearchProvider>(
            () => new RecordSearchProvider(this),
            new Sdk.ActionDescription(
                "SearchRecords",
                "Search for Record",
                "Search for a record."
            )
        );

        actions.RegisterType<Sdk.Service.Actions.ISearch, LocationSearchProvider>(
            () => new LocationSearchProvider(this),
            new Sdk.ActionDescription(
                "SearchLocations",
                "Search for Location",
                "Search for a location."
            )
        );        

        actions.RegisterType<Sdk.Service.Actions.IUpload, NewRecordUploadProvider>(
            () => new NewRecordUploadProvider(this),
            new Sdk.ActionDescription(
                "NewRecord",
                "New Record",
                "Creates a new record."
            )
        );

        actions.RegisterType<Sdk.Service.Actions.IUpload, NewRecordVersionUploadProvider>(
            () => new NewRecordVersionUploadProvider(this),
            new Sdk.ActionDescription(
                "NewRecordVersion",
                "New Record Version",
                "Creates a new version of a record."
            )
        );

        actions.RegisterType<Sdk.Service.Actions.IUpload, NewRecordRenditionUploadProvider>(
            () => new NewRecordRenditionUploadProvider(this),
            new Sdk.ActionDescription(
                "NewRecordRendition",
                "New Record Rendition",
                "Creates a new rendition of a record."
            )
        );

        actions.RegisterType<Sdk.Service.Actions.IUpload, UpdateRecordMetadataUploadProvider>(
            () => new UpdateRecordMetadataUploadProvider(this),
            new Sdk.ActionDescription(
                "UpdateRecordMetadata",
                "Update Record Metadata",
                "Update a record's metadata."
            )
        );
    }

    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        // Both authentication types use the username and password. With Windows, leaving the
        // username empty switches to the process's default credentials.
        connection_settings.AddTextSetting(
            SERVICE_BASE_URL,
            "Service Base Url",
            "The Service API base url (i.e. http://contentmanager/CMServiceAPI/)",
            TextBoxValidations.None
        );

        connection_settings.AddListSetting(
            AUTHENTICATION_TYPE,
            "Authentication Type",
            "The authentication type to use when connecting to the API",
            BASIC,
            AUTHENTICATION_TYPES
        );

        connection_settings.AddTextSetting(
            USERNAME,
            USERNAME,
            $"The login username to use when connecting to the API",
            TextBoxValidations.None
        );

        connection_settings.AddPasswordSetting(
            PASSWORD,
            PASSWORD,
            $"The login password"
        );

        connection_settings.AddTextSetting(
            IMPERSONATE_USER,
            "Impersonate User",
            $"The user to impersonate",
            TextBoxValidations.None
        );

        return true;
    }

    /// <summary>
    /// Always reports healthy without contacting the service.
    /// </summary>
    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    public TrimClient CreateServiceClient(IContext context, ISettings connection_settings)
    {
        // The values are read by the same keys that SettingDefinitions declared them under.
        var base_uri = connection_settings[SERVICE_BASE_URL].Value;
        var impersonate_user = connection_settings[IMPERSONATE_USER].Value;
        var authentication_type = AuthenticationTypeNames.ToEnum(connection_settings[AUTHENTICATION_TYPE].Value);

        // Basic and Windows each build their own options object. The CA1416 suppression is needed
        // because the Windows credential types are flagged as platform-specific, and any other
        // value throws UnreachableException.
        IAuthenticationOptions authentication_options = authentication_type switch {
            AuthenticationTypes.Basic => GetBasicAuthenticationOptions(connection_settings, context.Logger),
#pragma warning disable CA1416 // Validate platform compatibility
            AuthenticationTypes.Windows => GetWindowsAuthenticationOptions(connection_settings, context.Logger),
#pragma warning restore CA1416 // Validate platform compatibility
            _ => throw new UnreachableException($"Authentication type '{authentication_type}' is not supported")
        };

        var trim_client_options = new TrimClientOptions
        {
            BaseUrl = base_uri,
            ImpersonateUser = impersonate_user,
            AuthenticationOptions = authentication_options
        };

        // Only the base URL is logged here; the helpers log the username but never the password.
        context.Logger.LogInformation(
            "Creating service client: BaseUri='{base_uri}'", base_uri
        );

        // A new client is built on every call from the options above.
        return context.GetService<TrimClientFactory>().Create(trim_client_options);
    }

    private static BasicAuthenticationOptions GetBasicAuthenticationOptions(ISettings connection_settings, ILogger logger)
    {
        var username = connection_settings[USERNAME].Value;
        var password = connection_settings[PASSWORD].Value;

        // The username is logged, but the password is never written to the log.
        logger.LogInformation(
            "Using Basic authentication: Username='{username}'", username
        );

        return new BasicAuthenticationOptions
        {
            Username = username,
            Password = password
        };
    }

    private static WindowsAuthenticationOptions GetWindowsAuthenticationOptions(ISettings connection_settings, ILogger logger)
    {
        var username = connection_settings[USERNAME].Value;
        var password = connection_settings[PASSWORD].Value;

        // A null or empty username means the current process identity is used through
        // CredentialCache.DefaultCredentials, and the password setting is ignored.
        if (string.IsNullOrEmpty(username))
        {
            logger.LogInformation("Using Windows authentication with default credentials");
            return new WindowsAuthenticationOptions
            {
                Credentials = CredentialCache.DefaultCredentials
            };
        }

        logger.LogInformation(
            "Using Windows authentication: Username='{username}'", username
        );

#pragma warning disable CA1416 // Validate platform compatibility
        // When a username is given, an explicit NetworkCredential is built from the username and
        // password settings.
        return new WindowsAuthenticationOptions
        {
            Credentials = new NetworkCredential(username, password)
        };
#pragma warning restore CA1416 // Validate platform compatibility
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        // Interactive authorisation uses the Credential type, and no other parameters are set.
        authorisation_parameters.Type = InteractiveAuthorisationTypes.Credential;
        return true;
    }

    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        try
        {
            // Building the client happens inside the try, so an unsupported authentication type
            // also ends as ConnectorError.
            var trim_client = CreateServiceClient(context, connection_settings);

            context.Logger.LogInformation("Checking client authentication");

            // The version call is waited on synchronously because this method is not async. Any
            // successful reply counts as authenticated, and the reported version is logged.
            var version = trim_client.GetVersionAsync().GetAwaiter().GetResult();
            context.Logger.LogInformation("Service API Version = " + version.SoftwareVersion);

            return new ActionResult(StatusCodes.OK, null);
        }
        catch (WebServiceException ex) when (ex.StatusCode == 401)
        {
            // A 401 from the service maps to AuthFailed; the filter keeps it out of the general
            // catch below.
            context.Logger.LogWarning(ex, "{exception}", ex);
            return new ActionResult(StatusCodes.AuthFailed, ex.Message);
        }
        catch (Exception ex)
        {
            // Every other failure, such as an unreachable base URL, is reported as ConnectorError
            // with the exception message.
            context.Logger.LogWarning(ex, "{exception}", ex);
            return new ActionResult(StatusCodes.ConnectorError, ex.Message);
        }
    }

    public bool Load(IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
    {
        // CreateServiceClient takes the factory from the services, as the desktop connector registers it.
        Microsoft.Extensions.DependencyInjection.ServiceCollectionServiceExtensions.AddScoped<TrimClientFactory>(service_collection);
        return true;
    }

    /// <summary>
    /// Nothing is held by the connector, so unloading always succeeds.
    /// </summary>
    public bool Unload(IBasicContext context)
    {
        return true;
    }
}
