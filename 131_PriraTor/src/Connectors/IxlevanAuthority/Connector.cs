/*
 * Implements a connector plugin that registers three browse and lookup actions, declares the
 * settings a user fills in, and builds client sessions from those settings. The settings are the
 * connection type, web URLs and credentials, and RabbitMQ details. GetOrCreateSession maps the
 * chosen connection-type text to a ConnectionType value. It then either reuses the cached
 * _currentSession or calls CreateAuthDrixClient and copies every setting into a new ClientSession.
 * _currentSession is the one mutable field, shared across calls. Of the plugin lifecycle methods,
 * only Load does anything: it registers shared UI services.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.IxlevanAuthority.Client;
using PriraTor.Connectors.IxlevanAuthority.Client.Actions;
using PriraTor.Connectors.IxlevanAuthority.Library;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority
{
    public class Connector : IConnector
    {
        #region Constants

        /// <summary>
        /// Choices shown in the connection-type list. Each entry must match ACTIVEX_CONNECTION_TYPE
        /// or DOTNET_CONNECTION_TYPE exactly, because ConnectionTypeFromName switches on those
        /// strings and throws for any other text.
        /// </summary>
        private static readonly string[] CONNECTION_TYPES =
        {
            "6.5 and above",
            "6.10 and above"
        };

        /// <summary>
        /// Process name passed to Process.GetProcessesByName. A running process with this name is
        /// the condition for reusing the cached session.
        /// </summary>
        private const string AUTHORITY_PROCESS_NAME = "AuthDRIX";

        /// <summary>
        /// Keys under which SettingDefinitions defines each setting and GetOrCreateSession reads it
        /// back by indexer. Renaming a key in one place only breaks that lookup.
        /// </summary>
        private const string CONNECTION_TYPE = "ConnectionType";
        private const string SITE_URL = "SiteUrl";
        private const string API_BASE_URL = "ApiBaseUrl";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string RABBITMQ_URI = "RabbitMqUri";
        private const string RABBITMQ_USERNAME = "RabbitMqUsername";
        private const string RABBITMQ_PASSWORD = "RabbitMqPassword";
        private const string RABBITMQ_EXCHANGE = "RabbitMqExchange";

        /// <summary>
        /// Values that ConnectionTypeFromName matches against. The ActiveX text is also the list
        /// default in SettingDefinitions.
        /// </summary>
        private const string ACTIVEX_CONNECTION_TYPE = "6.5 and above";
        private const string DOTNET_CONNECTION_TYPE = "6.10 and above";

        #endregion

        #region Static properties

        /// <summary>
        /// Read from the connector's own assembly. Only its Major and Minor parts are used, to
        /// build DocumentationPath.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        #endregion

        /// <summary>
        /// Last session built by GetOrCreateSession. It stays null until the first successful
        /// build, and GetOrCreateSession is the only place it is replaced.
        /// </summary>
        private ClientSession? _currentSession;

        #region IConnector

        public string Id => "Ixlevan.Authority";
        public string DisplayName => "Ixlevan Authority";

        public string Description => "Provides connectivity for Ixlevan Authority 6.5 and higher";

        public string DocumentationPath { get; } = string.Format("https://docs.scanning-vendor.example/desktop-server/{0}.{1}/ixlevan-authority", Version.Major, Version.Minor);

        #region UI methods

        /// <summary>
        /// Each registration pairs a factory that hands this connector instance to the new action
        /// with the id, title and description shown for it.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IKfiBrowse, BrowseModuleEntityLinks>
            (
                () => new BrowseModuleEntityLinks(this),
                new ActionDescription(
                    "BrowseModuleEntityLinks",
                    "Choose Module Links",
                    "Choose module links for QuabeVex Content Manager."
                )
            );

            actions.RegisterType<IKfiBrowse, BrowseNameRegisterLinks>
            (
                () => new BrowseNameRegisterLinks(this),
                new ActionDescription(
                    "BrowseNameRegisterLinks",
                    "Choose Name Register Links",
                    "Choose Name Register links for QuabeVex Content Manager."
                )
            );

            actions.RegisterType<IKfiBrowse, LookupModuleEntityData>
            (
                () => new LookupModuleEntityData(this),
                new ActionDescription(
                    "LookupModuleEntityData",
                    "Lookup Module Entity Data",
                    "Lookup module entity's data."
                )
            );
        }

        /// <summary>
        /// Declares the settings in the order shown, always returning true. Connection type
        /// defaults to the ActiveX choice, and every text and password setting defaults to empty.
        /// GetOrCreateSession turns empty URL settings into null URIs.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddListSetting(
                CONNECTION_TYPE,
                "Connection Type",
                "The API type used to connect to the Ixlevan Authority system.",
                ConnectorEditModes.AddAndEdit,
                ACTIVEX_CONNECTION_TYPE,
                CONNECTION_TYPES
            );

            setting_definitions.AddTextSetting(
                SITE_URL,
                "Site URL",
                "The website URL for web form navigation.",
                ConnectorTextBoxValidations.None,
                ""
            );

            setting_definitions.AddTextSetting(
                API_BASE_URL,
                "API Base URL",
                "The API base URL for Ixlevan Authority 6.11 or higher.",
                ConnectorTextBoxValidations.None,
                ""
            );

            setting_definitions.AddTextSetting(
                USERNAME,
                USERNAME,
                "The login username for authenticating API requests.",
                ConnectorTextBoxValidations.None,
                ""
            );

            setting_definitions.AddPasswordSetting(
                PASSWORD,
                PASSWORD,
                "The login password for authenticating API requests.",
                ""
            );

            setting_definitions.AddTextSetting(
                RABBITMQ_URI,
                "RabbitMQ URI",
                "The URI of the RabbitMQ server to subscribe to for web form callbacks.",
                ConnectorTextBoxValidations.None,
                ""
            );

            setting_definitions.AddTextSetting(
                RABBITMQ_USERNAME,
                "RabbitMQ Username",
                "The login username for RabbitMQ authentication.",
                ConnectorTextBoxValidations.None,
                ""
            );

            setting_definitions.AddPasswordSetting(
                RABBITMQ_PASSWORD,
                "RabbitMQ Password",
                "The login password for RabbitMQ authentication.",
                ""
            );

            setting_definitions.AddTextSetting(
                RABBITMQ_EXCHANGE,
                "RabbitMQ Exchange",
                "The RabbitMQ excahnge that web form callback messages will be published to.",
                ConnectorTextBoxValidations.None,
                ""
            );

            return true;
        }

        #endregion

        #region Plugin methods

        /// <summary>
        /// Adds the shared UI services to the dependency-injection container. Nothing else is
        /// prepared at load time.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();

            return ActionResult.Success;
        }

        /// <summary>
        /// Reports success without checking the client or the cached session. Unload below does the
        /// same.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        #endregion

        #endregion

        #region Connection

        /// <summary>
        /// Any text other than the two known names, including an empty value, throws
        /// ArgumentOutOfRangeException. GetOrCreateSession catches it, logs it and shows it to the
        /// user.
        /// </summary>
        private static ConnectionType ConnectionTypeFromName(string input_value) =>
            input_value switch
            {
                ACTIVEX_CONNECTION_TYPE => ConnectionType.ActiveX_605,
                DOTNET_CONNECTION_TYPE => ConnectionType.DotNet_610,
                _ => throw new ArgumentOutOfRangeException(nameof(input_value))
            };

        /// <summary>
        /// Returns true with session set, or false with session null. Every failure has already
        /// been logged and shown to the user, so callers only need to check the result.
        /// </summary>
        internal bool GetOrCreateSession(
            IContext context,
            ISettings connection_settings,
            out ClientSession session
        )
        {
            // Null or empty text gives null, so optional URL settings can be left blank. Non-empty
            // text that is not a valid absolute URI makes the Uri constructor throw, and the catch
            // below handles that.
            static Uri? GetUriOrNullIfEmpty(string url)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    return new Uri(url);
                }

                return null;
            }

            // The out parameter must be assigned before any early return, including the failure
            // paths.
            session = null;

            try
            {
                var connection_type = ConnectionTypeFromName(
                    connection_settings[CONNECTION_TYPE].Value);

                AuthorisationToken? token_previous = null;
                // A session is reused only for the same connection type. Switching the type always
                // builds a new client. While reuse applies, settings changed after the session was
                // created, such as URLs or credentials, are not picked up.
                if (_currentSession is not null && _currentSession.AuthDrixConfig.ConnectionType == connection_type)
                {
                    // Checks only that some process with the name exists, not that it belongs to
                    // the cached client.
                    var authdrix_process = Process.GetProcessesByName(AUTHORITY_PROCESS_NAME).FirstOrDefault();
                    if (authdrix_process is not null)
                    {
                        context.Logger.LogInformation("Using existing connection");

                        session = _currentSession;

                        return true;
                    }
                    else
                    {
                        // The process is gone, so a new client is built. The previous session's
                        // token is carried over into the new session instead of being dropped.
                        token_previous = _currentSession.Token;
                    }
                }

                // The client is created before the session. If creation fails, _currentSession
                // keeps its old value and the out value stays null.
                if (!CreateAuthDrixClient(context, connection_type, out var auth_client))
                {
                    return false;
                }

                session = new(context.Logger);
                session.Client = auth_client;
                session.Token = token_previous;

                // Stored so the next call can compare it with the requested connection type.
                session.AuthDrixConfig.ConnectionType = connection_type;

                // All settings are read fresh here, so a newly built session reflects the current
                // values.
                session.WebApiConfig.SiteUrl = GetUriOrNullIfEmpty(connection_settings[SITE_URL].Value);
                session.WebApiConfig.ApiBaseUrl = GetUriOrNullIfEmpty(connection_settings[API_BASE_URL].Value);
                session.WebApiConfig.Username = connection_settings[USERNAME].Value;
                session.WebApiConfig.Password = connection_settings[PASSWORD].Value;

                session.RabbitMqConfig.Uri = GetUriOrNullIfEmpty(connection_settings[RABBITMQ_URI].Value);
                session.RabbitMqConfig.Username = connection_settings[RABBITMQ_USERNAME].Value;
                session.RabbitMqConfig.Password = connection_settings[RABBITMQ_PASSWORD].Value;
                session.RabbitMqConfig.Exchange = connection_settings[RABBITMQ_EXCHANGE].Value;

                // The cache is replaced only after every setting has been copied without throwing.
                _currentSession = session;

                return true;
            }
            catch (Exception ex)
            {
                // The full exception, including the stack trace, goes to the log, while only its
                // message is shown to the user.
                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage(ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Create and initialise an Authority client.
        /// </summary>
        private static bool CreateAuthDrixClient(IContext context,
            ConnectionType connection_type,
            [NotNullWhen(true)] out IAuthorityClient? authority_client)
        {
            // Stays null on every false return, which keeps the NotNullWhen(true) promise to
            // callers.
            authority_client = null;

            var authdrix_helper = new AuthorityClientHelper(context.Logger);
            // Runs before either client type is created. This means every new client is created
            // after the helper's KillClientUtility call, and a reused session never goes through
            // it.
            authdrix_helper.KillClientUtility();

            switch (connection_type)
            {
                case ConnectionType.ActiveX_605:
                    context.Logger.LogInformation("Loading ActiveX Authority Class");
                    authority_client = new AuthorityLegacyClient(context.Logger);
                    break;

                case ConnectionType.DotNet_610:
                    context.Logger.LogInformation("Loading .Net Authority Class");
                    authority_client = new AuthorityDotNetClient(context.Logger);
                    break;

                // Reached only for enum values without a case above, since ConnectionTypeFromName
                // yields just the two handled values.
                default:
                    context.Logger.LogWarning("Connection type '{ConnectionType}' not supported", connection_type);
                    context.LogUserErrorMessage($"Connection type '{connection_type}' not supported");
                    return false;
            }

            // When Initialise fails, an empty error text is reported as the client not being
            // installed. Any other text is reported as a load failure that includes the text.
            if (!authority_client.Initialise(out string error))
            {
                if (string.IsNullOrEmpty(error))
                {
                    context.Logger.LogWarning("Authority client is not installed");
                    context.LogUserErrorMessage("Authority client is not installed.");
                }
                else
                {
                    context.Logger.LogWarning("Load Authority client failed. Error=" + error);
                    context.LogUserErrorMessage("Load Authority client failed. Error=" + error);
                }

                return false;
            }

            return true;
        }

        #endregion
    }
}
