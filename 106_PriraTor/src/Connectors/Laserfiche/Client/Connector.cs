/*
 * Defines a connector that declares the settings a connection needs, turns the values a user
 * enters into a ConnectionSettings object, and hands out connections from a shared pool.
 * SettingDefinitions registers the settings and hooks two events so the STS fields appear only for
 * the STS method. ParseConnectionSettings reads the values back and resolves placeholders in the
 * username and password. Both CreateConnection and TestConnection go through the private
 * CreateConnection, which builds a pool of up to 50 connections on first use and acquires a
 * connection from it. Unload disposes the pool and clears the field, so a later request builds a
 * fresh pool.
 */
using Laserfiche.DocumentServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Laserfiche.Authentication;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Laserfiche.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Extensions;
using System.IO.Compression;

namespace PriraTor.Connectors.Laserfiche.Client
{
    /// <summary>
    /// Factory for the Connector. The single instance of this class is available at all times (even before connection is established).
    /// </summary>
    internal class Connector : IConnector, IConnectionTestFeature
    {
        // Settings for a connection
        private const string SERVER = "Server";
        /// <summary>
        /// These keys identify each setting in the ISettings collection. SettingDefinitions
        /// registers them, and ParseConnectionSettings and UpdateSettingsVisibility look them up by
        /// the same key, so a renamed key must change in all three places.
        /// </summary>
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
        /// Read once from the connector assembly; only its major and minor parts are used, in
        /// DocumentationPath.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        public string Id { get; } = "Laserfiche";
        public string DisplayName { get; } = "Laserfiche";
        public string Description { get; } = "Laserfiche Connector";
        /// <summary>
        /// Built from the assembly version, so the documentation path follows the connector's
        /// major.minor version.
        /// </summary>
        public string DocumentationPath { get; } = $"https://docs.scanvendor.example/desktop-server/{Version.Major}.{Version.Minor}/laserfiche";

        /// <summary>
        /// Created lazily by the private CreateConnection and disposed and cleared by Unload; null
        /// before the first connection and after Unload.
        /// </summary>
        private ConnectionPool _connectionPool;

        /// <summary>
        /// Document Import action to provide a list of documents for PriraTor to Import and Process
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each registration supplies a factory that passes this connector to the new provider,
            // so every provider instance holds a reference back to this connector.
            actions.RegisterType<Sdk.Client.Actions.IJobImportDocument, JobImportDocumentProvider>(() => new JobImportDocumentProvider(this), new ActionDescription("", "", null));
            actions.RegisterType<Sdk.Client.Actions.IJobOutputDocument, JobOutputDocumentProvider>(() => new JobOutputDocumentProvider(this), new ActionDescription("", "", null));
            actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiBrowseProvider>(() => new KfiBrowseProvider(this), new ActionDescription("", "", null));
            actions.RegisterType<Sdk.Client.Actions.IUploadDocument, UploadDocumentProvider>(() => new UploadDocumentProvider(this), new ActionDescription("", "", null));
        }

        /// <summary>
        /// Heartbeat of the connector
        /// </summary>
        /// <param name="context">An action context</param>
        /// <remarks>
        /// This method is called each time the server starts a workflow or when the service first starts up.
        /// It is intended to free up resources used form previous workflow etc. Any failure may render the
        /// service unavailable. If this methid returns false a log message will be output, but the method
        /// will be called again, i.e. no guarantee of the resource becoming available.
        /// </remarks>
        public ActionResult Heartbeat(IBasicContext context)
        {
            // Nothing is checked or released here; the pool survives across workflows and is
            // released only in Unload, so the heartbeat always reports success.
            return ActionResult.Success;
        }

        /// <summary>
        /// Settings required to make a connection
        /// </summary>
        /// <param name="context">An action context</param>
        /// <param name="connection_settings">The current connections settings, or a blank collection new connection</param>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVER,
                "Server",
                "Enter the Laserfiche server name or IP address");

            connection_settings.AddTextSetting(REPOSITORY,
                "Repository",
                "Enter the name of Repository to connect to");

            connection_settings.AddTextSetting(USERNAME,
                "Username",
                "Enter the username to login with");

            connection_settings.AddPasswordSetting(PASSWORD,
                "Password",
                "Enter the password to login with");

            // The list offers the names in AuthenticationTypeNames.All, with "Laserfiche" as the
            // default. The chosen value drives both UpdateSettingsVisibility and the branch taken
            // in ParseConnectionSettings.
            connection_settings.AddListSetting(AUTH_METHOD,
                "Authentication Method",
                "Select the Laserfiche option to authenticate using the specified Username and Password, otherwise Windows to login using the current Windows logon",
                ConnectorEditModes.NotNew,
                "Laserfiche",
                AuthenticationTypeNames.All);

            // Both ports are numeric text settings, with defaults of 80 and 443.
            // ParseConnectionSettings always reads both as integers, whatever UseSsl holds.
            connection_settings.AddTextSetting(PORT,
                "Port",
                "Enter the Network Port to connect to the server with",
                ConnectorTextBoxValidations.Numeric,
                string.Format("{0}", 80));

            connection_settings.AddTextSetting(SECURE_PORT,
                "Secure Port",
                "Enter the Network Port to securely connect to the server with",
                ConnectorTextBoxValidations.Numeric,
                string.Format("{0}", 443));

            // The checkbox stores "true" or "false" and starts unchecked; ParseConnectionSettings
            // reads its Checked state, not the stored text.
            connection_settings.AddCheckBoxSetting(USE_SSL,
                "Use SSL",
                "Check this to use SSL when connecting to the repository",
                "true",
                "false",
                false);

            // The five STS settings are always registered but are hidden unless the STS method is
            // chosen. They are read only when the parsed type is SecureTokenService.
            connection_settings.AddTextSetting(STS_TICKET_SERVER,
                "LFDSSTS Ticket Server",
                "The ticket granting server name");

            connection_settings.AddTextSetting(STS_IDENTITY_PROVIDER_NAME,
                "LFDSSTS Identity Provider Name",
                "The identity provider name");

            connection_settings.AddTextSetting(STS_REALM,
                "LFDSSTS Realm",
                "The realm name");

            connection_settings.AddTextSetting(STS_ORGANISATION_NAME,
                "LFDSSTS Organisation Name",
                "The organization name");

            connection_settings.AddCheckBoxSetting(STS_USE_SSL,
                "LFDSSTS Use SSL",
                "",
                "true",
                "false",
                false);

            // Both handlers call UpdateSettingsVisibility: one with the stored method when editing
            // starts, the other with the new value whenever the method changes, so the STS fields
            // track the selection.
            connection_settings.InitialisedForEdit += OnSettingsInitialised;

            connection_settings.SettingChanging += OnSettingChanging;

            return true;
        }

        private void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            // Only changes to the authentication method matter. e.NewValue is passed rather than
            // the setting's current Value, since the event is raised for a change that is still in
            // progress.
            if (e.CurrentSetting.Id == AUTH_METHOD)
            {
                UpdateSettingsVisibility(e.ActionSettings, e.NewValue);
            }
        }

        private void OnSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
        {
            // Uses the value already stored, so an existing STS connection opens with its STS
            // fields visible.
            UpdateSettingsVisibility(e.ActionSettings, e.ActionSettings[AUTH_METHOD].Value);
        }

        private void UpdateSettingsVisibility(ISettings connection_settings, string auth_method)
        {
            // The match is exact and case-sensitive: "LFDSSTS" shows the five STS fields, while
            // any other value, including the default "Laserfiche" or an empty string, hides them.
            var show_sts = auth_method == "LFDSSTS";

            connection_settings[STS_TICKET_SERVER].Visible = show_sts;
            connection_settings[STS_IDENTITY_PROVIDER_NAME].Visible = show_sts;
            connection_settings[STS_REALM].Visible = show_sts;
            connection_settings[STS_ORGANISATION_NAME].Visible = show_sts;
            connection_settings[STS_USE_SSL].Visible = show_sts;
        }

        /// <summary>
        /// Reads the common settings first, then fills in credentials according to the parsed
        /// authentication type.
        /// </summary>
        private static ConnectionSettings ParseConnectionSettings(IContext context, ISettings connection_settings)
        {
            var settings = new ConnectionSettings()
            {
                Server = connection_settings[SERVER].Value,
                Repository = connection_settings[REPOSITORY].Value,
                AuthenticationType = AuthenticationTypeNameParser.Parse(connection_settings[AUTH_METHOD].Value),
                Port = connection_settings[PORT].ValueAs<int>(),
                SecurePort = connection_settings[SECURE_PORT].ValueAs<int>(),
                UseSsl = connection_settings[USE_SSL].Checked,
            };

            // For Laserfiche authentication the credentials go on the settings object itself; for
            // SecureTokenService they go into a nested object. Any other type leaves both unset,
            // so the username and password settings are ignored.
            switch (settings.AuthenticationType)
            {
                case AuthenticationTypes.Laserfiche:
                    settings.Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
                    // Only the password lookups include secure placeholders, so a secure
                    // placeholder resolves in the password but not in the username.
                    settings.Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions()
                    {
                        IncludeSecurePlaceholders = true
                    });
                    break;
                case AuthenticationTypes.SecureTokenService:
                    settings.SecureTokenService = new SecureTokenServiceConnectionSettings();
                    settings.SecureTokenService.TicketServer = connection_settings[STS_TICKET_SERVER].Value;
                    settings.SecureTokenService.IdentityProviderName = connection_settings[STS_IDENTITY_PROVIDER_NAME].Value;
                    settings.SecureTokenService.OrganisationName = connection_settings[STS_ORGANISATION_NAME].Value;
                    settings.SecureTokenService.Realm = connection_settings[STS_REALM].Value;
                    settings.SecureTokenService.Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
                    settings.SecureTokenService.Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions()
                    {
                        IncludeSecurePlaceholders = true
                    });
                    settings.SecureTokenService.UseSsl = connection_settings[STS_USE_SSL].Checked;
                    break;
            }

            return settings;
        }

        /// <summary>
        /// Public entry point for the host. It returns the connection through the out parameter,
        /// which is null on failure, and reports the failure text as a user error message.
        /// </summary>
        public bool CreateConnection(IContext context, ISettings connection_settings, out IPooledConnection pooled_connection)
        {
            var (result, error_msg, ret_connection) = CreateConnection(context, connection_settings);

            pooled_connection = ret_connection;

            if (!result)
                context.LogUserErrorMessage(error_msg);

            return result;
        }

        /// <summary>
        /// Returns success, an error text and the connection as a tuple, so each public caller can
        /// decide how to report a failure. Any exception from parsing, pool creation or acquisition
        /// is logged as a warning and returned as its full ToString text, with a null connection.
        /// </summary>
        private (bool, string, IPooledConnection) CreateConnection(IContext context, ISettings connection_settings)
        {
            try
            {
                var settings = ParseConnectionSettings(context, connection_settings);

                // The pool is built on the first call that gets past parsing and is reused by
                // every later call until Unload clears it.
                if (_connectionPool == null)
                {
                    const int MaxSize = 50;
                    context.Logger.LogInformation($"Creating connection pool: {nameof(MaxSize)}={MaxSize}");
                    _connectionPool = new ConnectionPool(MaxSize);
                }

                // Acquire is given the caller's logger and the parsed settings; TestConnection
                // disposes the returned connection once it has checked it.
                var pooled_connection = _connectionPool.Acquire(context.Logger, settings);

                return (true, string.Empty, pooled_connection);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return (false, ex.ToString(), null);
            }
        }


        /// <summary>
        /// Load is called whenever the service starts, restarts or a workflow process stars.
        /// </summary>
        /// <param name="context">An action context</param>
        /// <param name="service_collection">The service collection to which menu system items may be registered</param>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Adds the shared UI services to the host's service collection; nothing else is
            // registered.
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        /// <summary>
        /// Called when the service shuts down or a workflow process stops.
        /// </summary>
        /// <param name="context">An action context</param>
        public ActionResult Unload(IBasicContext context)
        {
            // The OCR engine manager is shut down before the pool is disposed. Clearing the field
            // afterwards lets a later CreateConnection build a new pool.
            OcrEngineManager.Shutdown(context.Logger);
            _connectionPool?.Dispose();
            _connectionPool = null;
            return ActionResult.Success;
        }

        /// <summary>
        /// Test a connection with the settings provided.
        /// </summary>
        /// <param name="context">An action context</param>
        /// <param name="connection_settings">Description.</param>
        /// <param name="cancellation_token">Cancellation token</param>
        /// <returns>Task<(bool success, string error_message)></returns>
        public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            // Declared outside the try so that the finally block can dispose whatever connection
            // was acquired, even when reading IsConnected throws.
            IPooledConnection pooled_connection = null;
            try
            {
                var (result, error_msg, ret_connection) = CreateConnection(context, connection_settings);

                pooled_connection = ret_connection;

                // A failed creation returns the full exception text produced by CreateConnection,
                // while an exception after that point returns only ex.Message.
                if (!result)
                    return Task.FromResult((false, error_msg));

                // The test result is the connection's IsConnected flag. The work runs
                // synchronously and is wrapped in an already completed task.
                bool connected = pooled_connection.Instance.IsConnected;
                return Task.FromResult((connected, string.Empty));
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown instead of being reported as a failed test.
                throw;
            }
            catch (Exception ex)
            {
                return Task.FromResult((false, ex.Message));
            }
            finally
            {
                // Runs on success, on failure and on cancellation, so the acquired connection is
                // always disposed.
                pooled_connection?.Dispose();
            }
        }
    }
}
