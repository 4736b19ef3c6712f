/*
 * Defines the FTP connection settings, turns them into ConnectionOptions and keeps one FtpSession
 * that every action provider registered here shares through GetOrCreateSession. Each provider is
 * built with a reference to this Connector, so a session opened by one action is reused by the
 * next while the parsed options still match. Changed options or a failed reconnect close the
 * session, and a new one is opened when the options differ. Unload disposes the session, and
 * TestConnection goes through the same get-or-create path, so a successful test leaves the session
 * open for later actions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Ftp.Client.Actions;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Ftp.Types;


namespace PriraTor.Connectors.Ftp.Client
{
    public class Connector : IConnector, IConnectionTestFeature
    {
        private const string SERVER_PROPERTY_ID = "Server";
        private const string PORT_PROPERTY_ID = "Port";
        private const string USERNAME_PROPERTY_ID = "Username";
        private const string PASSWORD_PROPERTY_ID = "Password";
        private const string SECURITY_TYPE_PROPERTY_ID = "SecurityType";
        private const string CONNECTION_TYPE_PROPERTY_ID = "ConnectionType";
        private const string CONNECT_TIMEOUT_PROPERTY_ID = "ConnectTimeout";

        /// <summary>
        /// This is the only mutable state, and it is replaced or cleared only inside
        /// InternalGetOrCreateSession and CloseSession.
        /// </summary>
        private FtpSession _currentSession;

        public string Id { get; } = "FTP";
        public string DisplayName { get; } = "FTP";
        public string Description { get; } = "FTP Connector";
        public string DocumentationPath { get; }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each factory passes this instance, which is how every action shares _currentSession.
            actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(() =>
            {
                return new JobImportDocumentProvider(this);
            }, new ActionDescription("", "", null));

            actions.RegisterType<IJobImportDocuments, JobImportDocumentsProvider>(() =>
            {
                return new JobImportDocumentsProvider(this);
            }, new ActionDescription("", "", null));

            actions.RegisterType<IJobOutputDocument, JobOutputDocumentProvider>(() =>
            {
                return new JobOutputDocumentProvider(this);
            }, new ActionDescription("", "", null));

            actions.RegisterType<IRoutingImportDocuments, RoutingImportDocumentsProvider>(() =>
            {
                return new RoutingImportDocumentsProvider(this);
            }, new ActionDescription("", "", null));

            actions.RegisterType<IRoutingOutputDocument, RoutingOutputDocumentProvider>(() =>
            {
                return new RoutingOutputDocumentProvider(this);
            }, new ActionDescription("", "", null));

            actions.RegisterType<IUploadDocument, UploadDocumentProvider>(() =>
            {
                return new UploadDocumentProvider(this);
            }, new ActionDescription("", "", null));
        }

        /// <summary>
        /// Define the connection settings.
        /// </summary>
        /// <param name="context">The current context of the connector.</param>
        /// <param name="connection_settings">The settings from the new document type wizard.</param>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVER_PROPERTY_ID, SERVER_PROPERTY_ID,
                "Enter the FTP server hostname or IP address.");

            // Port and timeout are stored as text restricted to digits; ParseConnectionSettings
            // converts them, passing 21 and 30 as the fallback arguments.
            connection_settings.AddTextSetting(PORT_PROPERTY_ID, PORT_PROPERTY_ID,
                "Enter the FTP server's port (usually 21).",
                validation_type: ConnectorTextBoxValidations.InputNumberOnly, default_value: "21");

            connection_settings.AddTextSetting(USERNAME_PROPERTY_ID, USERNAME_PROPERTY_ID,
                "Enter the FTP username.");
            
            connection_settings.AddPasswordSetting(PASSWORD_PROPERTY_ID, PASSWORD_PROPERTY_ID,
                "Enter the FTP user password.");

            // Both list settings use ReadOnly edit mode and default to no security and passive
            // mode; the stored value is a display name that the converters map back in
            // ParseConnectionSettings.
            connection_settings.AddListSetting(SECURITY_TYPE_PROPERTY_ID, "Security Type",
               "Select the security type to use when connecting to the FTP Server, default is None.",
               ConnectorEditModes.ReadOnly,
               SecurityTypesConverter.ToName(SecurityTypes.NoSecurity),
               SecurityTypesConverter.GetNames());

            connection_settings.AddListSetting(CONNECTION_TYPE_PROPERTY_ID, "Connection Type",
                "The connection type the FTP server supports.",
                ConnectorEditModes.ReadOnly,
                ConnectionTypesConverter.ToName(ConnectionTypes.Passive),
                ConnectionTypesConverter.GetNames());

            connection_settings.AddTextSetting(CONNECT_TIMEOUT_PROPERTY_ID, "Connect Timeout",
                "Enter the maximum time in seconds that will be allowed to establish the connection, default is 30.",
                validation_type: ConnectorTextBoxValidations.InputNumberOnly, default_value: "30");

            return true;
        }

        /// <summary>
        /// Username and password go through placeholder replacement, with secure placeholders
        /// enabled only for the password; server, port, timeout and the two list values are read as
        /// stored. For example, a Port value of 2121 gives Port 2121.
        /// </summary>
        internal static ConnectionOptions ParseConnectionSettings(IContext context, ISettings connection_settings)
        {
            return new ConnectionOptions
            {
                Server = connection_settings[SERVER_PROPERTY_ID].Value,
                Port = connection_settings[PORT_PROPERTY_ID].ValueAsInt32(21),
                Username = context.ReplacePlaceholders(connection_settings[USERNAME_PROPERTY_ID].Value),
                Password = context.ReplacePlaceholders(connection_settings[PASSWORD_PROPERTY_ID].Value,
                new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true }),
                SecurityType = SecurityTypesConverter.FromName(connection_settings[SECURITY_TYPE_PROPERTY_ID].Value),
                ConnectionType = ConnectionTypesConverter.FromName(connection_settings[CONNECTION_TYPE_PROPERTY_ID].Value),
                ConnectTimeout = connection_settings[CONNECT_TIMEOUT_PROPERTY_ID].ValueAsInt32(30)
            };
        }

        /// <summary>
        /// Shows the message to the user only on Failure, which comes from missing parameters or an
        /// exception; a Retry from a failed connect is returned without that user message.
        /// </summary>
        internal (ActionResult, FtpSession) GetOrCreateSession(IContext context, ISettings connection_settings)
        {
            (ActionResult ar, string msg, FtpSession session) = InternalGetOrCreateSession(context, connection_settings);
            if (ar == ActionResult.Failure)
            {
                context.LogUserErrorMessage(msg);
            }

            return (ar, session);
        }

        private (ActionResult, string, FtpSession) InternalGetOrCreateSession(IContext context, ISettings connection_settings)
        {
            try
            { 
                ConnectionOptions new_conn = ParseConnectionSettings(context, connection_settings);
                // A blank server, username or password after placeholder replacement fails before
                // any network call and leaves any existing session untouched.
                if (string.IsNullOrEmpty(new_conn.Server) ||
                    string.IsNullOrEmpty(new_conn.Username) ||
                    string.IsNullOrEmpty(new_conn.Password))
                {
                    context.Logger.LogWarning("FTP connect parameters are invalid");
                    return (ActionResult.Failure, "FTP connect parameters are invalid", null);
                }

                if (_currentSession != null)
                {
                    // Reuse depends on ConnectionOptions.Equals; for example, changing Port from
                    // 21 to 990 makes the options differ, so the old session is closed and a new
                    // one is built below.
                    if (new_conn.Equals(_currentSession.ConnectionOptions))
                    {
                        // A matching session is checked with EnsureConnected; if that fails, the
                        // session is dropped and Retry is returned without attempting a fresh
                        // connect on this call.
                        ConnectResult cr = _currentSession.EnsureConnected();
                        if (cr.Succeeded)
                        {
                            return (ActionResult.Success, string.Empty, _currentSession);
                        }
                        else
                        {
                            CloseSession(context.Logger);
                            return (ActionResult.Retry, cr.ErrorMessage, null);
                        }
                    }
                    else
                    {
                        CloseSession(context.Logger);
                    }
                }

                // The field is assigned before Connect so that CloseSession can dispose the
                // session if Connect fails or throws.
                _currentSession = new FtpSession(context.Logger, new_conn);
                ConnectResult connect_result = _currentSession.Connect();
                if (connect_result.Succeeded)
                {
                    return (ActionResult.Success, string.Empty, _currentSession);
                }
                else
                {
                    CloseSession(context.Logger);
                    return (ActionResult.Retry, connect_result.ErrorMessage, null);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // An exception from parsing or connecting clears the session so the next call
                // starts fresh, and it is reported as Failure with the full exception text.
                CloseSession(context.Logger);
                return (ActionResult.Failure, ex.ToString(), null);
            }
        }

        /// <summary>
        /// The finally block clears the field even when Dispose throws, so a disposed or broken
        /// session is never handed out again.
        /// </summary>
        private void CloseSession(ILogger logger)
        {
            try
            {
                _currentSession?.Dispose();
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                _currentSession = null;
            }
        }


        /// <summary>
        /// Succeeds without contacting the FTP server.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            // Releases the shared session when the connector is unloaded.
            CloseSession(context.Logger);
            return ActionResult.Success;
        }


        /// <summary>
        /// Calls the internal method directly, so errors reach the caller as the returned message
        /// and are not shown to the user; Failure and Retry both become false with that message.
        /// </summary>
        public Task<(bool, string)> TestConnection(IContext context,
            ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            { 
                (ActionResult ar, string msg, FtpSession session) = InternalGetOrCreateSession(context, connection_settings);
                if (ar == ActionResult.Failure || ar == ActionResult.Retry)
                {
                    return Task.FromResult((false, msg));
                }
                if (ar == ActionResult.UserCancelled)
                {
                    throw new OperationCanceledException(msg);
                }
                // On success, the session's IsConnected() decides the test result.
                return Task.FromResult((session.IsConnected(), string.Empty));
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Cancellations are rethrown by the clause above, while any other exception
                // becomes false with its message.
                return Task.FromResult((false, ex.Message));
            }
        }
    }

}
