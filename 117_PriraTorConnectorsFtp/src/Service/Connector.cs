// Missing from the shipped part: the FTP connector's service side, written from its callers (the browse, download
// and upload actions take it and open a session through CreateAndConnectSession) and from the client Connector
// beside it, whose connection settings it shares.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Ftp.Service.Actions;
using PriraTor.Connectors.Ftp.Types;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Ftp.Service
{
    public class Connector : IConnector
    {
        /// <summary>
        /// These ids are the keys SettingDefinitions registers and CreateAndConnectSession reads
        /// back, so a key must be changed in both places at once.
        /// </summary>
        private const string SERVER_PROPERTY_ID = "Server";
        private const string PORT_PROPERTY_ID = "Port";
        private const string USERNAME_PROPERTY_ID = "Username";
        private const string PASSWORD_PROPERTY_ID = "Password";
        private const string SECURITY_TYPE_PROPERTY_ID = "SecurityType";
        private const string CONNECTION_TYPE_PROPERTY_ID = "ConnectionType";
        private const string CONNECT_TIMEOUT_PROPERTY_ID = "ConnectTimeout";

        /// <summary>
        /// The Id, DisplayName and Description are fixed strings and do not depend on any setting.
        /// </summary>
        public string Id => "FTP";
        public string DisplayName => "FTP";
        public string Description => "FTP Connector";

        /// <summary>
        /// Each factory passes this connector to the new provider, so the browse, download and
        /// upload actions all open their sessions through CreateAndConnectSession here.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IBrowse, FileAndFolderBrowseProvider>(() => new FileAndFolderBrowseProvider(this),
                new ActionDescription("FileAndFolderBrowse", "Browse Files and Folders", "Browse the FTP server's files and folders."));
            actions.RegisterType<IDownload, FileDownloadProvider>(() => new FileDownloadProvider(this),
                new ActionDescription("FileDownload", "Download File", "Download a file from the FTP server."));
            actions.RegisterType<IUpload, UploadDocumentProvider>(() => new UploadDocumentProvider(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a document to the FTP server."));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            // Server, port and username use their ids as display names, while the list and timeout
            // settings have their own labels.
            connection_settings.AddTextSetting(SERVER_PROPERTY_ID, SERVER_PROPERTY_ID, "Enter the FTP server hostname or IP address.");
            // The port must be an integer and defaults to "21". The timeout below defaults to "30"
            // seconds.
            connection_settings.AddTextSetting(PORT_PROPERTY_ID, PORT_PROPERTY_ID, "Enter the FTP server's port (usually 21).", TextBoxValidations.IntegerValidation, "21");
            connection_settings.AddTextSetting(USERNAME_PROPERTY_ID, USERNAME_PROPERTY_ID, "Enter the FTP username.");
            connection_settings.AddPasswordSetting(PASSWORD_PROPERTY_ID, PASSWORD_PROPERTY_ID, "Enter the FTP user password.");
            connection_settings.AddListSetting(SECURITY_TYPE_PROPERTY_ID, "Security Type", "Select the security type to use when connecting to the FTP Server, default is None.",
                SecurityTypesConverter.ToName(SecurityTypes.NoSecurity), SecurityTypesConverter.GetNames());
            connection_settings.AddListSetting(CONNECTION_TYPE_PROPERTY_ID, "Connection Type", "The connection type the FTP server supports.",
                ConnectionTypesConverter.ToName(ConnectionTypes.Passive), ConnectionTypesConverter.GetNames());
            connection_settings.AddTextSetting(CONNECT_TIMEOUT_PROPERTY_ID, "Connect Timeout",
                "Enter the maximum time in seconds that will be allowed to establish the connection, default is 30.", TextBoxValidations.IntegerValidation, "30");
            return true;
        }

        /// <summary>
        /// Opens a new session for one call; the caller disposes it. False, with the reason, when the settings are
        /// incomplete or the server cannot be reached.
        /// </summary>
        internal bool CreateAndConnectSession(IContext context, ISettings connection_settings, out FtpSession session, out string result_message)
        {
            // An out parameter must be assigned before every return, so session starts as null and
            // is only replaced once the connect succeeds.
            session = null!;
            // ValueAsInt32 is given 21 and 30 as the values for port and timeout when the setting
            // gives none. The two list settings are turned back from their stored names by the
            // same converters that listed them.
            var options = new ConnectionOptions
            {
                Server = connection_settings[SERVER_PROPERTY_ID].Value,
                Port = connection_settings[PORT_PROPERTY_ID].ValueAsInt32(21),
                Username = connection_settings[USERNAME_PROPERTY_ID].Value,
                Password = connection_settings[PASSWORD_PROPERTY_ID].Value,
                SecurityType = SecurityTypesConverter.FromName(connection_settings[SECURITY_TYPE_PROPERTY_ID].Value),
                ConnectionType = ConnectionTypesConverter.FromName(connection_settings[CONNECTION_TYPE_PROPERTY_ID].Value),
                ConnectTimeout = connection_settings[CONNECT_TIMEOUT_PROPERTY_ID].ValueAsInt32(30)
            };

            // Only server, username and password are checked, so a blank password is refused
            // before any connection is attempted.
            if (string.IsNullOrEmpty(options.Server) || string.IsNullOrEmpty(options.Username) || string.IsNullOrEmpty(options.Password))
            {
                result_message = "FTP connect parameters are invalid";
                return false;
            }

            // The session logs through the context's logger.
            var new_session = new FtpSession(context.Logger, options);
            var connect_result = new_session.Connect();
            if (!connect_result.Succeeded)
            {
                // A session that fails to connect is disposed here, so the caller never receives
                // it and the out session stays null.
                new_session.Dispose();
                result_message = connect_result.ErrorMessage;
                return false;
            }

            // From here the caller owns the session and must dispose it.
            session = new_session;
            result_message = string.Empty;
            return true;
        }

        /// <summary>
        /// Returning false means the connector asks for no interactive authorisation.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters) => false;

        /// <summary>
        /// Reports success for every user without contacting the server.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation) => new ActionResult(StatusCodes.Success);

        /// <summary>
        /// Heartbeat, Load and Unload do no work and always report success; Load registers nothing
        /// in the service collection.
        /// </summary>
        public bool Heartbeat(IBasicContext context) => true;

        public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

        public bool Unload(IBasicContext context) => true;
    }
}
