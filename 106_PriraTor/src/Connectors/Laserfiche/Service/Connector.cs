/*
 * Adapts a Laserfiche repository to the connector SDK: it registers the browse, download, lookup,
 * search and upload providers, declares the connection settings a user fills in, and turns those
 * settings into connections. Each provider factory gets this connector instance. Connections come
 * from one pool that is created lazily on first use and is shared by every later call.
 * CheckUserAuth tests credentials by opening and releasing a connection. Unload shuts down OCR,
 * disposes the pool and clears the field, so the next connection request builds a fresh pool.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Laserfiche.Authentication;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Laserfiche.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Laserfiche.Service
{
    internal class Connector : IConnector
    {
        /// <summary>
        /// Setting keys used both when declaring settings and when reading them back in
        /// ParseConnectionSettings, so a key changed here changes both sides together.
        /// </summary>
        private const string SERVER = "Server";
        private const string REPOSITORY = "Repository";
        private const string USERNAME = "UserName";
        private const string PASSWORD = "Password";
        private const string AUTH_METHOD = "AuthMethod";
        private const string PORT = "Port";
        private const string SECURE_PORT = "SecurePort";
        private const string USE_SSL = "UseSsl";
        private const string STS_TICKET_SERVER = "StsTicketServer";
        private const string STS_IDENTITY_PROVIDER_NAME = "StsIdentityProviderName";
        private const string STS_REALM = "StsRealm";
        private const string STS_ORGANISATION_NAME = "StsOrganisationName";
        private const string STS_USE_SSL = "StsUseSsl";

        /// <summary>
        /// nameof(Laserfiche) resolves to the string "Laserfiche", so Id and DisplayName are the
        /// same text.
        /// </summary>
        public string Id { get; } = nameof(Laserfiche);

        public string DisplayName { get; } = nameof(Laserfiche);

        public string Description { get; } = "Laserfiche Connector";

        /// <summary>
        /// Null until the first GetOrCreateConnection call, and null again after Unload.
        /// </summary>
        private ConnectionPool _connectionPool;

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each registration passes a factory that builds the provider around this connector.
            // The same action name can appear under different interfaces, as "DocumentAndFolder"
            // does for IBrowse and ISearch. The five ILookup providers are told apart only by
            // their action names.
            actions.RegisterType<IBrowse, DocumentAndFolderBrowseProvider>(
                () => new (this), 
                new ActionDescription("DocumentAndFolder", "Browse Documents and Folders", "Browse for document or folder.")
            );

            actions.RegisterType<IDownload, DocumentDownloadProvider>(
                () => new (this), 
                new ActionDescription("Document", "Download Document", "Download a document.")
            );

            actions.RegisterType<ILookup, LinkTypeLookupProvider>(
                () => new (this), 
                new ActionDescription("LinkType", "Lookup Link Types", "Lookup link types.")
            );

            actions.RegisterType<ILookup, FieldSelectListLookupProvider>(
                () => new (this), 
                new ActionDescription("FieldSelectList", "Lookup Field Select List", "Lookup field list values.")
            );

            actions.RegisterType<ILookup, TagLookupProvider>(
                () => new (this), 
                new ActionDescription("Tag", "Lookup Tags", "Lookup tag names.")
            );

            actions.RegisterType<ILookup, TemplateLookupProvider>(
                () => new (this), 
                new ActionDescription("Template", "Lookup Templates", "Lookup template names.")
            );

            actions.RegisterType<ILookup, VolumeLookupProvider>(
                () => new (this),
                new ActionDescription("Volume", "Lookup Volumes", "Lookup volume names.")
            );

            actions.RegisterType<ISearch, DocumentAndFolderSearchProvider>(
                () => new (this),
                new ActionDescription("DocumentAndFolder", "Search for Documents and Folders", "Search for documents and/or folders.")
            );

            actions.RegisterType<IUpload, DocumentUploadProvider>(
                () => new(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision.")
            );
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVER, SERVER, "Enter the Laserfiche server name or IP address", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddTextSetting(REPOSITORY, REPOSITORY, "Enter the name of Repository to connect to", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddTextSetting(USERNAME, "Username", "Enter the username to login with", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password to login with");

            // The list defaults to "Laserfiche", and its chosen value is later parsed by
            // AuthenticationTypeNameParser to pick which credential fields are read.
            connection_settings.AddListSetting(AUTH_METHOD, "Authentication Method", "Authenticate using Laserfiche login or explicit Windows credentials.", "Laserfiche", AuthenticationTypeNames.All);

            // The defaults are 80 here and 443 for the secure port, given as text. NumericOnly
            // keeps the values in a form that ValueAs<int> reads back.
            connection_settings.AddTextSetting(PORT, PORT, "Enter the Network Port to connect to the server with", (TextBoxValidations)TextBoxValidations.Required | TextBoxValidations.NumericOnly, $"{80}");

            connection_settings.AddTextSetting(SECURE_PORT, "Secure Port", "Enter the Network Port to securely connect to the server with", (TextBoxValidations)TextBoxValidations.Required | TextBoxValidations.NumericOnly, $"{443}");

            // Checkbox values are stored as "true" or "false" and start unchecked. The parser
            // reads this through Checked rather than Value.
            connection_settings.AddCheckBoxSetting(USE_SSL, "Use SSL", "Check this to use SSL when connecting to the repository",
                "true", "false", false);

            // These STS fields are only read when the STS authentication type is chosen.
            connection_settings.AddTextSetting(STS_TICKET_SERVER, "LFDSSTS Ticket Server", "The ticket granting server name", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddTextSetting(STS_IDENTITY_PROVIDER_NAME, "LFDSSTS Identity Provider Name", "The identity provider name", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddTextSetting(STS_REALM, "LFDSSTS Realm", "The realm name", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddTextSetting(STS_ORGANISATION_NAME, "LFDSSTS Organisation Name", "The organization name", (TextBoxValidations)TextBoxValidations.Required);

            connection_settings.AddCheckBoxSetting(STS_USE_SSL, "LFDSSTS Use SSL", "",
                "true", "false", false);

            return true;
        }

        public bool Heartbeat(IBasicContext context)
        {
            // Always reports healthy without touching the pool or the server.
            return true;
        }

        /// <summary>
        /// Each call parses the settings anew and passes them to Acquire, so the same pool serves
        /// whatever settings the caller supplies.
        /// </summary>
        internal IPooledConnection GetOrCreateConnection(Microsoft.Extensions.Logging.ILogger logger, ISettings connection_settings)
        {
            ConnectionSettings settings = ParseConnectionSettings(connection_settings);
            if (_connectionPool == null)
            {
                // The pool size is fixed at 50 here and matches the number in the log message.
                const int DefaultConnectionPoolMaxSize = 50;
                logger.LogInformation("Creating connection pool: MaxSize=50");
                _connectionPool = new ConnectionPool(DefaultConnectionPoolMaxSize);
            }
            return _connectionPool.Acquire(logger, settings);
        }

        /// <summary>
        /// Builds a ConnectionSettings from the stored values. Where the credentials go depends on
        /// the authentication type.
        /// </summary>
        private static ConnectionSettings ParseConnectionSettings(ISettings connection_settings)
        {
            ConnectionSettings settings = new ()
            {
                Server = connection_settings[SERVER].Value,
                Repository = connection_settings[REPOSITORY].Value,
                AuthenticationType = AuthenticationTypeNameParser.Parse(connection_settings[AUTH_METHOD].Value),
                Port = connection_settings[PORT].ValueAs<int>(),
                SecurePort = connection_settings[SECURE_PORT].ValueAs<int>(),
                UseSsl = connection_settings[USE_SSL].Checked
            };

            // For Laserfiche authentication the username and password go on the top-level
            // settings. For STS they go inside a new SecureTokenService object together with the
            // STS fields. Any other type leaves Username, Password and SecureTokenService unset.
            switch (settings.AuthenticationType)
            {
                case AuthenticationTypes.Laserfiche:
                    settings.Username = connection_settings[USERNAME].Value;
                    settings.Password = connection_settings[PASSWORD].Value;
                    break;
                case AuthenticationTypes.SecureTokenService:
                    settings.SecureTokenService = new ();
                    settings.SecureTokenService.TicketServer = connection_settings[STS_TICKET_SERVER].Value;
                    settings.SecureTokenService.IdentityProviderName = connection_settings[STS_IDENTITY_PROVIDER_NAME].Value;
                    settings.SecureTokenService.OrganisationName = connection_settings[STS_ORGANISATION_NAME].Value;
                    settings.SecureTokenService.Realm = connection_settings[STS_REALM].Value;
                    settings.SecureTokenService.Username = connection_settings[USERNAME].Value;
                    settings.SecureTokenService.Password = connection_settings[PASSWORD].Value;
                    // The STS checkbox is separate from the repository UseSsl, so the two
                    // connections can differ in SSL use.
                    settings.SecureTokenService.UseSsl = connection_settings[STS_USE_SSL].Checked;
                    break;
            }
            return settings;
        }

        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            // No interactive flow is offered, and credentials come only from the connection
            // settings.
            authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
            return true;
        }

        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                // The empty using block opens a connection, which runs authentication, and
                // disposes it straight away. Success therefore means a connection could be
                // obtained with these settings.
                using (GetOrCreateConnection(context.Logger, connection_settings)) { }
                return new ActionResult(StatusCodes.Success, null);
            }
            catch (AuthenticationException ae)
            {
                context.Logger.LogWarning(ae, ae.ToString());
                return new ActionResult(StatusCodes.InvalidUsernameOrPassword, ae.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.InternalError, ex.Message);
            }
        }

        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Registers nothing in the service collection.
            return true;
        }

        public bool Unload(IBasicContext context)
        {
            // OCR shutdown comes before pool disposal. Setting the field to null afterwards means
            // a later GetOrCreateConnection makes a new pool rather than using a disposed one.
            OcrEngineManager.Shutdown(context.Logger);
            _connectionPool?.Dispose();
            _connectionPool = null;
            return true;
        }
    }
}
