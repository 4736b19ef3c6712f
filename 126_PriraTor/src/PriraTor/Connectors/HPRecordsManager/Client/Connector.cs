/*
 * Exposes an AlraVia Content Manager backend to the host connector framework. It registers the
 * import, output, browse, lookup and upload action providers, and hands each one a reference back
 * to this connector so it can borrow pooled connections. Load creates the shared connection pool,
 * Heartbeat prunes it and Unload disposes it. GetConnection and ReleaseConnection are the checkout
 * and return pair that providers and TestConnection use, keyed by database ID and impersonation
 * login. Browsing the database ID setting opens a separate, unpooled connection to list databases
 * and shows a chooser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.HPRecordsManager.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

using IServiceCollectionExtensions = PriraTor.Connectors.Sdk.Client.IServiceCollectionExtensions;

namespace PriraTor.Connectors.HPRecordsManager.Client
{
    /// <summary>
    /// Implements both the connector lifecycle and the connection test feature, so the host can
    /// test settings without running an action.
    /// </summary>
    class Connector : IConnector, IConnectionTestFeature
    {
        /// <summary>
        /// Read from this assembly; only its major and minor parts are used, to build the
        /// documentation path below.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;
        public string Id { get; } = "HP.RecordsManager";
        public string DisplayName { get; } = "AlraVia Content Manager (COM SDK)";
        public string Description { get; } = "Connector for AlraVia Content Manager";
        public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/quabevex-content-manager";

        /// <summary>
        /// Both limits are only passed to the ConnectionPool constructor in Load and logged there;
        /// their effect is decided by the pool.
        /// </summary>
        private const int CONNECTION_POOL_MAX_SIZE = 10;
        private readonly TimeSpan CONNECTION_TIMEOUT = TimeSpan.FromMinutes(20);

        /// <summary>
        /// These keys are used both to declare the settings and to read them back in the browse
        /// handler and GetConnection, so all uses must stay identical.
        /// </summary>
        private const string DATABASE_PARAM_ID = "DatabaseId";
        private const string IMPERSONATE_LOGIN = "ImpersonateLogin";

        /// <summary>
        /// Null until Load runs and still set after Unload disposes it. Heartbeat and Unload use
        /// null-conditional calls, but GetConnection and ReleaseConnection do not; their exceptions
        /// are caught and logged.
        /// </summary>
        private ConnectionPool ConnectionPool { get; set; }

        #region IConnector

        /// <summary>
        /// Each registration passes a factory that captures this connector, and the host decides
        /// when to call it. Many providers share the IKfiBrowse interface and are told apart only
        /// by the id in their ActionDescription, so those ids must stay unique.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            #region Import actions

            actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(() => new JobImportDocumentProvider(this),
                new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));

            #endregion

            #region Output actions

            actions.RegisterType<IJobOutputDocument, JobOutputDocumentProvider>(() => new JobOutputDocumentProvider(this), new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

            #endregion

            #region Browse actions

            actions.RegisterType<IKfiBrowse, KfiClassificationsBrowseProvider>(() => new KfiClassificationsBrowseProvider(this),
                new ActionDescription("BrowseClassifications", "Browse Classifications", "Browse for a Classification."));

            actions.RegisterType<IKfiBrowse, KfiContainerRecordUiBrowseProvider>(() => new KfiContainerRecordUiBrowseProvider(this),
                new ActionDescription("BrowseContainerRecordUi", "Browse Container Record UI", "Browse Container Record UI."));

            actions.RegisterType<IKfiBrowse, KfiContainersBrowseProvider>(() => new KfiContainersBrowseProvider(this),
                new ActionDescription("BrowseContainers", "Browse Containers", "Browse for a Container."));

            actions.RegisterType<IKfiBrowse, KfiContainersByClassificationBrowseProvider>(() => new KfiContainersByClassificationBrowseProvider(this),
                new ActionDescription("BrowseContainersByClassification", "Browse Containers by Classification", "Browse for Containers by Classification."));

            actions.RegisterType<IKfiBrowse, KfiContainersByQueryBrowseProvider>(() => new KfiContainersByQueryBrowseProvider(this),
                new ActionDescription("BrowseContainersByQuery", "Browse Containers by Query", "Browse for a Container by Query."));

            actions.RegisterType<IKfiBrowse, KfiLocationsBrowseProvider>(() => new KfiLocationsBrowseProvider(this),
                new ActionDescription("BrowseLocations", "Browse Locations", "Browse for a Location."));

            actions.RegisterType<IKfiBrowse, KfiLookupQueryProvider>(() => new KfiLookupQueryProvider(this),
                new ActionDescription("LookupQuery", "Perform Lookup Query", "Perform a Lookup Query."));

            actions.RegisterType<IKfiBrowse, KfiLookupSetItemsBrowseProvider>(() => new KfiLookupSetItemsBrowseProvider(this),
                new ActionDescription("BrowseLookupSetItems", "Browse Lookup Set Items", "Browse for a Lookup Set Item."));

            actions.RegisterType<IKfiBrowse, KfiRecordActionsBrowseProvider>(() => new KfiRecordActionsBrowseProvider(this),
                new ActionDescription("BrowseRecordActions", "Browse Record Actions", "Browse for a Record Action."));

            actions.RegisterType<IKfiBrowse, KfiRecordTypesBrowseProvider>(() => new KfiRecordTypesBrowseProvider(this),
                new ActionDescription("BrowseRecordTypes", "Browse Record Types", "Browse for a Record Type."));

            actions.RegisterType<IKfiBrowse, KfiRecordsBrowseProvider>(() => new KfiRecordsBrowseProvider(this),
                new ActionDescription("BrowseRecords", "Browse Records", "Browse for a Record."));

            actions.RegisterType<IKfiBrowse, KfiRecordsByQueryBrowseProvider>(() => new KfiRecordsByQueryBrowseProvider(this),
                new ActionDescription("BrowseRecordsByQuery", "Browse Records by Query", "Browse for a Record by Query."));

            actions.RegisterType<IKfiBrowse, KfiRetentionSchedulesBrowseProvider>(() => new KfiRetentionSchedulesBrowseProvider(this),
                new ActionDescription("BrowseRetentionSchedules", "Browse Retention Schedules", "Browse for a Retention Schedule."));

            actions.RegisterType<IKfiBrowse, KfiSecurityCaveatsBrowseProvider>(() => new KfiSecurityCaveatsBrowseProvider(this),
                new ActionDescription("BrowseSecurityCaveats", "Browse Security Caveats", "Browse for a Security Caveat."));

            actions.RegisterType<IKfiBrowse, KfiSecurityLevelsBrowseProvider>(() => new KfiSecurityLevelsBrowseProvider(this),
                new ActionDescription("BrowseSecurityLevels", "Browse Security Levels", "Browse for a Security Level."));

            actions.RegisterType<IKfiBrowse, KfiWorkflowTemplatesBrowseProvider>(() => new KfiWorkflowTemplatesBrowseProvider(this),
                new ActionDescription("BrowseWorkflowTemplates", "Browse Workflow Templates", "Browse for a Workflow Template."));

            actions.RegisterType<IKfiBrowse, EditRecordPropertiesBrowseProvider>(() => new EditRecordPropertiesBrowseProvider(this),
                new ActionDescription("EditRecordProperties", "Display Record Properties for Edit", "Display a record's properties for edit."));
            #endregion

            #region Lookup actions

            actions.RegisterType<IKfiBrowse, ClassificationLookupProvider>(() => new ClassificationLookupProvider(this),
                new ActionDescription("ClassificationLookup", "Lookup Classification", "Lookup a classification using a search filter string."));

            #endregion

            #region Upload actions

            actions.RegisterType<IUploadDocument, UploadDocumentProvider>(() => new UploadDocumentProvider(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
            #endregion
        }

        /// <summary>
        /// Declares the two connection settings and subscribes the browse handler that fills the
        /// database ID from a server list; returns true so the settings are accepted.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddBrowseSetting(DATABASE_PARAM_ID, "Database ID", "Enter the ID of the Database you want to login to (e.g. 45, TD, PD)");
            connection_settings.AddTextSetting(IMPERSONATE_LOGIN, "Impersonate Login", "Enter the login name to impersonate when connecting to the database, or leave blank if impersonation is not required");
            connection_settings.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        /// <summary>
        /// Raised for any browsable setting, but acts only when the setting being browsed is the
        /// database ID.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var v = e.ConnectionSettings[DATABASE_PARAM_ID].Value;

                if (e.CurrentSetting.Id == DATABASE_PARAM_ID)
                {
                    if (GetDatabases(e.Context, out var names, out var ids, out var error_message))
                    {
                        IEnumerable<int> selected_indices = null;

                        // With no current value, nothing is preselected in the chooser.
                        if (!string.IsNullOrEmpty(e.CurrentSetting.Value))
                        {
                            // Matches the stored ID against the server's IDs without regard to
                            // case. For example, a stored "td" with ids {"45","TD"} gives index 1,
                            // which is preselected; with no match the index is -1 and nothing is
                            // preselected.
                            var index = ids.ToList().FindIndex(id => string.Equals(id, e.CurrentSetting.Value, StringComparison.CurrentCultureIgnoreCase));

                            if (index > -1)
                                selected_indices = new[] { index };
                        }

                        // Shows names but maps the choice back through ids by position, so the two
                        // arrays from GetDatabases are treated as parallel. The false argument
                        // requests a single selection.
                        var result = e.Context.GetService<IFormTools>().ShowChooseFromListForm("Database IDs", "Select a database", names, selected_indices, false, out selected_indices, "", e.Context.OwnerWindowHandle);

                        if (result == ActionResult.OK)
                        {
                            // Only the first selected index is used, converted to the matching
                            // database ID.
                            e.NewValue = ids[selected_indices.First()];
                        }
                        else
                        {
                            // Any non-OK result cancels the browse instead of writing a value.
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        e.Context.LogUserErrorMessage($"Get databases failed - {error_message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the debug log, while the user sees only its message;
                // the browse is then cancelled.
                e.Context.Logger.LogDebug(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"Browse databases exception - {ex.Message}");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Lets the pool clean up on each heartbeat. Before Load there is no pool and this returns
        /// OK without doing anything.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            try
            {
                ConnectionPool?.Cleanup(context.Logger);

                return ActionResult.OK;
            }
            catch (Exception e)
            {
                // Failures are logged as warnings and reported as Error, not thrown to the host.
                context.Logger.LogWarning(e, e.ToString());
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Checks out a pooled connection for the current settings. A true result must be followed
        /// by ReleaseConnection for the same connection; on false, connection is null and
        /// error_message explains why.
        /// </summary>
        internal bool GetConnection(IContext context, ISettings connection_settings, out Connection connection, out string error_message)
        {
            connection = null;
            error_message = "";

            try
            {
                /* Database ID get property value */
                var database_id = connection_settings[DATABASE_PARAM_ID].Value;

                /* Impersonate Login get property value */
                var impersonate_login = connection_settings[IMPERSONATE_LOGIN].Value;

                // Whitespace counts as missing, so an empty ID is rejected before the pool is
                // touched.
                if (string.IsNullOrWhiteSpace(database_id))
                {
                    error_message = "Database ID is required.";
                    return false;
                }

                // Placeholder replacement runs only when the login contains "<<"; plain logins and
                // empty values pass through unchanged.
                if (!string.IsNullOrEmpty(impersonate_login) && impersonate_login.Contains("<<"))
                {
                    context.Logger.LogDebug($"Replacing placeholders in Impersonate Login value '{impersonate_login}'");
                    impersonate_login = context.ReplacePlaceholders(impersonate_login);
                }

                // Database ID and the resolved login together form the parameters handed to the
                // pool, so different logins against one database are passed as different
                // parameters.
                var connection_parameters = new ConnectionParameters(database_id, impersonate_login);
                // Passes a 20-second span to Acquire. Any exception from it, including a null pool
                // before Load, ends in the catch below and returns false.
                connection = ConnectionPool.Acquire(context.Logger, connection_parameters, TimeSpan.FromSeconds(20));
                return true;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                error_message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns a connection to the pool. Errors are logged and swallowed, so calling this from
        /// cleanup code never throws.
        /// </summary>
        internal void ReleaseConnection(IContext context, Connection connection)
        {
            try
            {
                ConnectionPool.Release(context.Logger, connection);
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
            }
        }

        /// <summary>
        /// Bypasses the pool. A throwaway connection with no database ID or login asks the client
        /// proxy for the available database names and IDs. The using block disposes it even if the
        /// query fails.
        /// </summary>
        private static bool GetDatabases(IContext context, out string[] names, out string[] ids, out string error_message)
        {
            var success = false;
            // Outputs start as empty arrays and an empty message, so they hold defined values if
            // Create throws before GetDatabases runs.
            names = new string[0];
            ids = new string[0];
            error_message = "";

            try
            {
                var connection_parameters = new ConnectionParameters(null, null);

                using (var connection = Common.Connection.Create(context.Logger, connection_parameters))
                {
                    var client_proxy = connection.ClientProxy;
                    // The proxy's own return value and outputs become this method's result.
                    success = connection.ClientProxy.GetDatabases(out names, out ids, out error_message);
                }
            }
            catch (Exception e)
            {
                // An exception is logged and turned into a false result with its message.
                context.Logger.LogWarning(e, e.ToString());
                error_message = e.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Registers the SDK's shared UI services and creates the connection pool. GetConnection
        /// depends on the pool, so it relies on Load having run first.
        /// </summary>
        public ActionResult Load(IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
        {
            /* Add shared UI into the service collection */
            IServiceCollectionExtensions.AddSharedUI(service_collection);

            /* Connection pool */
            context.Logger.LogInformation($"Creating connection pool: MaxSize={CONNECTION_POOL_MAX_SIZE} ConnectionTimeout={CONNECTION_TIMEOUT}");

            ConnectionPool = new ConnectionPool(CONNECTION_POOL_MAX_SIZE, CONNECTION_TIMEOUT);

            /* Done */
            return ActionResult.OK;
        }

        /// <summary>
        /// Disposes the pool; the property is left pointing at the disposed instance.
        /// </summary>
        public ActionResult Unload(IBasicContext context)
        {
            ConnectionPool?.Dispose();

            return ActionResult.OK;
        }

        #endregion

        #region IConnectionTestFeature

        /// <summary>
        /// Runs synchronously and wraps its outcome in a completed task. It proves that a
        /// connection can be acquired by getting one and releasing it at once.
        /// </summary>
        public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                /* Get a connection */
                if (GetConnection(context, connection_settings, out var connection, out var error_message))
                {
                    // Released right away so the test does not hold a pool slot.
                    ReleaseConnection(context, connection);

                    return Task.FromResult((true, string.Empty));
                }

                // GetConnection already caught its own errors, so a false result arrives here with
                // a message instead of an exception.
                return Task.FromResult((false, error_message));
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown to the caller, not reported as a failed test.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception becomes a failed test result carrying its message.
                return Task.FromResult((false, e.Message));
            }
        }

        #endregion
    }
}
