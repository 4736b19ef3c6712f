/*
 * Adapts one connector, reached through IConnectorAdapter, to the host's IIntegrationWrapper
 * contract. The connector's capability flags become an IntegrationFilters value, and each
 * catalogued client action becomes a provider object for job import, bulk import, output, KFI
 * browsing, validation, upload, routing or data-source lookup. Connection settings and per-action
 * settings follow one pattern: open an operation context and a connector context, let the
 * connector or action fill a fresh ConnectorSettings with its definitions, and load or save values
 * through a ConnectorSettingsManager whose store is chosen by the container's key format. The
 * result is handed out wrapped in SettingsAdapter, which the other methods cast back to reach the
 * underlying settings, store and connection id. KFI, validation and upload calls instead build
 * request objects, run them through a ConnectorActionExecutorFactory, and turn SDK result codes
 * into IntegrationActionResult values plus error text.
 */
using System.Collections;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Connectors.Client.Extensions;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using ActionProviderResult = PriraTor.Connectors.Sdk.Client.ActionProviderResult;
using DialogFilter = PriraTor.Connectors.Sdk.Client.DialogFilter;
using IAsyncKfiBrowse = PriraTor.Connectors.Sdk.Client.Actions.IAsyncKfiBrowse;
using ConnectorSettings = PriraTor.Core.Integrations.Connectors.ConnectorSettings;

namespace PriraTor.Core.Integrations.Wrappers
{
    /// <summary>
    /// Wraps a single connector adapter. Id, Name and SupportedInterfaces are captured once in the
    /// constructor, but every provider list is rebuilt from the connector's actions catalogue each
    /// time it is read.
    /// </summary>
    internal class ConnectorWrapper : IIntegrationWrapper
    {
        /// <summary>
        /// Never null after construction, because the constructor throws ArgumentNullException
        /// otherwise; the nested providers read it through their parent reference.
        /// </summary>
        private readonly IConnectorAdapter _connector;
        /// <summary>
        /// Not null-checked; it is passed on to every ConnectorActionExecutorFactory that the
        /// action providers create.
        /// </summary>
        private readonly IIntegrationEvents _integrationEvents;
        /// <summary>
        /// Not null-checked; the same logger instance is handed to every provider, settings object
        /// and settings manager built here.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Only the connector argument is validated. The identity and capability values derive from
        /// it, so it must be assigned before Id, Name and SupportedInterfaces are computed below.
        /// </summary>
        public ConnectorWrapper(IConnectorAdapter connector, IIntegrationEvents integration_events, ILogger logger)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
            _integrationEvents = integration_events;
            _logger = logger;

            Id = _connector.Id;
            Name = _connector.DisplayName;
            // Computed once, so a later change in the connector's Supports* flags is not reflected
            // in this value.
            SupportedInterfaces = GetSupportedInterfaces(_connector);
        }

        /// <summary>
        /// Builds a bit set by OR-ing one IntegrationFilters flag per true capability on the
        /// connector, starting from SupportsNone. Example: a connector reporting only
        /// SupportsImportDocument and SupportsValidation yields SupportsImportDocument |
        /// SupportsKfiValidation, and a connector reporting nothing yields SupportsNone.
        /// </summary>
        private static IntegrationFilters GetSupportedInterfaces(IConnectorAdapter connector)
        {
            var result = IntegrationFilters.SupportsNone;

            if (connector.SupportsImportDocument)
            {
                result |= IntegrationFilters.SupportsImportDocument;
            }

            if (connector.SupportsImportDocuments)
            {
                result |= IntegrationFilters.SupportsImportDocuments;
            }

            if (connector.SupportsOutputDocument)
            {
                result |= IntegrationFilters.SupportsOutputDocument;
            }

            if (connector.SupportsKfiBrowsing)
            {
                result |= IntegrationFilters.SupportsKfiBrowsing;
            }

            // The connector's general validation capability is reported to the host under the KFI
            // validation flag.
            if (connector.SupportsValidation)
            {
                result |= IntegrationFilters.SupportsKfiValidation;
            }

            if (connector.SupportsUploadDocument)
            {
                result |= IntegrationFilters.SupportsUploadDocument;
            }

            if (connector.SupportsRoutingImport)
            {
                result |= IntegrationFilters.SupportsRoutingImport;
            }

            if (connector.SupportsRoutingOutput)
            {
                result |= IntegrationFilters.SupportsRoutingOutput;
            }

            if (connector.SupportsDataSourceLookup)
            {
                result |= IntegrationFilters.SupportsDataSourceLookup;
            }

            return result;
        }

        /// <summary>
        /// Copied from the connector's Id at construction.
        /// </summary>
        public string Id { get; }

        public string Name { get; }

        public IntegrationFilters SupportedInterfaces { get; }

        /// <summary>
        /// Each read calls GetActionsOfType again, and because Select is deferred, each enumeration
        /// of the result creates new JobImportProvider objects. Callers that need stable instances
        /// must materialise the sequence themselves. An empty catalogue gives an empty sequence,
        /// not null.
        /// </summary>
        public IEnumerable<IIntegrationJobImportProvider> JobImportProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.JobImportDocument)
                .Select(
                    i => new JobImportProvider(
                        this, i, _logger));

        /// <summary>
        /// Same lazy pattern as JobImportProviders, filtered to bulk-import actions; each
        /// enumeration builds new provider instances bound to this wrapper.
        /// </summary>
        public IEnumerable<IIntegrationJobBulkImportProvider> JobBulkImportProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.JobImportDocuments)
                .Select(
                    i => new JobBulkImportProvider(
                        this, i, _logger));

        public IEnumerable<IIntegrationJobOutputProvider> JobOutputProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.JobOutputDocument)
                .Select(
                    i => new JobOutputProvider(
                        this, i, _logger));

        /// <summary>
        /// Produces KfiBrowseProvider objects, which carry the synchronous and asynchronous KFI
        /// browse operations defined further down.
        /// </summary>
        public IEnumerable<IIntegrationKfiBrowseProvider> KfiBrowseProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.KfiBrowse)
                .Select(
                    i => new KfiBrowseProvider(
                        this, i, _logger));

        /// <summary>
        /// Each ValidationProvider wraps one validation action and runs it through the action
        /// executor rather than the operation context.
        /// </summary>
        public IEnumerable<IIntegrationValidationProvider> ValidationProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.Validation)
                .Select(
                    i => new ValidationProvider(
                        this, i, _logger));

        /// <summary>
        /// UploadProvider objects use SourceFields as their extension-data type, unlike the other
        /// providers, which use object.
        /// </summary>
        public IEnumerable<IIntegrationUploadProvider> UploadProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.Upload)
                .Select(
                    i => new UploadProvider(
                        this, i, _logger));

        /// <summary>
        /// Routing import actions are wrapped by RoutingImportProvider, which stores and loads its
        /// settings under the same ImportDocuments category as the job bulk-import provider.
        /// </summary>
        public IEnumerable<IIntegrationRoutingBulkImportProvider> RoutingImportProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.RoutingImportDocuments)
                .Select(
                    i => new RoutingImportProvider(
                        this, i, _logger));

        public IEnumerable<IIntegrationRoutingOutputProvider> RoutingOutputProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.RoutingOutputDocument)
                .Select(
                    i => new RoutingOutputProvider(
                        this, i, _logger));

        /// <summary>
        /// Data-source lookup actions only get the shared settings behaviour from
        /// ActionProviderBase; no lookup-specific members are added.
        /// </summary>
        public IEnumerable<IIntegrationDataSourceLookupProvider> DataSourceLookupProviders =>
            _connector.ActionsCatalogue.GetActionsOfType(ClientActionTypes.DataSourceLookup)
                .Select(
                    i => new DataSourceLookupProvider(
                        this, i, _logger));

        /// <summary>
        /// Builds the connector's connection settings with their default values. Nothing is loaded
        /// from storage, and the adapter returned has no ConnectionId. Both contexts are disposed
        /// before the method returns, while the returned settings object lives on.
        /// </summary>
        public IIntegrationSettings DefaultConnectionSettings(IntegrationContext context, bool raise_initialised_event = true)
        {
            // A null connection id is passed because no stored connection exists yet for a default
            // settings set.
            using (var operation_context = GetOperationContext())
            using (var connector_context = CreateContext(context, DialogFilter.Default, null))
            {
                var settings = new ConnectorSettings(_logger);

                // Asks the connector to add its connection-setting definitions, with their
                // defaults, to the empty collection.
                operation_context.ConnectionSettings(connector_context, settings);

                // Passing false skips OnInitialisedForEdit, so the caller receives the settings
                // exactly as the definitions produced them.
                if (raise_initialised_event)
                {
                    settings.OnInitialisedForEdit(connector_context, null);
                }

                // Backed by NullConnectorSettingsStore.Instance rather than a container-derived
                // store, and ConnectionId is left unset.
                return new SettingsAdapter(settings, NullConnectorSettingsStore.Instance);
            }
        }

        /// <summary>
        /// Picks a store implementation from the container's key format. SettingId keys by setting
        /// id alone. ConnectorIdAndCategoryAndSettingId additionally scopes keys by this
        /// connector's id and the Connection category. Any other format throws
        /// NotSupportedException, which callers here do not catch.
        /// </summary>
        private IConnectorSettingsStore ConvertSettingsStore(IConnectionSettingsContainer settings_container)
        {
            IConnectorSettingsStore result;

            switch (settings_container.ConnectorSettingKeyFormat)
            {
                case ConnectorSettingKeyFormats.SettingId:
                    result = new ConnectorSettingsStore(settings_container.ConnectorSettings, _logger);
                    break;

                case ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId:
                    // Connection-level settings always use the Connection category; action
                    // settings use their provider's own SettingsCategory instead.
                    result = new ConnectorIdAndCategoryAwareSettingsStore(_connector.Id, ConnectorSettingCategories.Connection, settings_container.ConnectorSettings, _logger);
                    break;

                default:
                    // The message includes the unrecognised format value to help diagnose which
                    // container produced it.
                    throw new NotSupportedException($"Connector setting key format is not supported: Value={settings_container.ConnectorSettingKeyFormat}");
            }

            return result;
        }

        /// <summary>
        /// Used by SaveConnectionSettings to pair already-populated settings with the store derived
        /// from the container, so that SaveSettings writes them out.
        /// </summary>
        private IConnectorSettingsManager CreateConnectionSettingsManager(PriraTor.Connectors.Sdk.Client.ISettings connection_settings, IConnectionSettingsContainer connection_settings_store)
        {
            var connector_settings_store = ConvertSettingsStore(connection_settings_store);

            return new ConnectorSettingsManager(connection_settings, connector_settings_store, _logger);
        }

        /// <summary>
        /// Rebuilds stored connection settings in four ordered steps: add definitions, derive the
        /// store, load stored values, then optionally raise the edit-initialised event. The
        /// definitions must exist before LoadSettings runs, so the manager receives a populated
        /// collection. The returned adapter carries the container's ConnectionId, which later
        /// browse, change and test calls read back.
        /// </summary>
        public IIntegrationSettings LoadConnectionSettings(IntegrationContext context, IConnectionSettingsContainer settings_container, bool raise_initialised_event = true)
        {
            using (var operation_context = GetOperationContext())
            using (var connector_context = CreateContext(context, DialogFilter.Default, settings_container.ConnectionId))
            {
                var settings = new ConnectorSettings(_logger);

                operation_context.ConnectionSettings(connector_context, settings);

                var settings_store = ConvertSettingsStore(settings_container);

                // The manager is given the same ConnectorSettings instance that is returned, so
                // the values it loads appear in the caller's settings.
                var settings_manager = new ConnectorSettingsManager(settings, settings_store, _logger);

                // Runs after the definitions are in place and before OnInitialisedForEdit, so the
                // edit event sees loaded values rather than defaults.
                settings_manager.LoadSettings();

                if (raise_initialised_event)
                {
                    settings.OnInitialisedForEdit(connector_context, null);
                }

                // Both the store and the connection id travel with the adapter, so KFI and upload
                // requests can later take LocalConnectionSettingsStore and LocalConnectionId from
                // it.
                return new SettingsAdapter(settings, settings_store) { ConnectionId = settings_container.ConnectionId };
            }
        }

        /// <summary>
        /// Writes the values held by an adapter back through a store derived from settings_store.
        /// No operation or connector context is opened. A non-SettingsAdapter argument raises
        /// ArgumentException, and an unknown key format raises NotSupportedException; neither is
        /// caught here.
        /// </summary>
        public void SaveConnectionSettings(IntegrationContext context, IConnectionSettingsContainer settings_store, IIntegrationSettings connection_settings)
        {
            var connector_settings = ToConnectorSettings(connection_settings);

            var settings_manager = CreateConnectionSettingsManager(connector_settings, settings_store);

            settings_manager.SaveSettings();
        }

        /// <summary>
        /// Lets the connector react to a browse-button click on one connection setting.
        /// current_value and cancel_change are passed through by reference to
        /// ConnectorsUtil.SettingBrowseHandler, so the handler can supply a new value or cancel.
        /// Any exception, including a failed cast or an unknown setting_id, is logged and
        /// swallowed, and the ref values keep whatever they held at that moment.
        /// </summary>
        public void ConnectionSettingBrowsing(
            IntegrationContext context,
            IIntegrationSettings connection_settings,
            string setting_id, 
            ref string current_value,
            ref bool cancel_change)
        {
            try
            {
                // A direct cast: an IIntegrationSettings that is not a SettingsAdapter throws
                // InvalidCastException, which the catch below logs.
                var connection_settings_adapter = (SettingsAdapter)connection_settings;

                using (var connector_context = CreateContext(context, DialogFilter.Operate, connection_settings_adapter.ConnectionId))
                {
                    // The setting is found by id inside the underlying ConnectorSettings; what the
                    // indexer does for an unknown id is decided by ConnectorSettings.
                    var connector_setting = ToConnectorSettings(connection_settings)[setting_id];

                    ConnectorsUtil.SettingBrowseHandler(connector_context, connector_setting, ToConnectorSettings(connection_settings), ToConnectorSettings(connection_settings), ref current_value, ref cancel_change, _logger);
                }
            }
            catch(Exception ex)
            {
                // Failures are logged but not rethrown, so the UI callback never sees an exception
                // from this path.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Change-notification counterpart of ConnectionSettingBrowsing. previous_value is passed
        /// as a plain value, while new_value and cancel_change are passed by reference, so the
        /// handler can rewrite the incoming value or veto the change. As with browsing, exceptions
        /// are logged and swallowed.
        /// </summary>
        public void ConnectionSettingChanging(
            IntegrationContext context,
            IIntegrationSettings connection_settings,
            string setting_id,
            string previous_value,
            ref string new_value,
            ref bool cancel_change)
        {
            try
            {
                var connection_settings_adapter = (SettingsAdapter)connection_settings;

                using (var connector_context = CreateContext(context, DialogFilter.Operate, connection_settings_adapter.ConnectionId))
                {
                    var connector_setting = ToConnectorSettings(connection_settings)[setting_id];

                    ConnectorsUtil.SettingChangeHandler(
                        connector_context,
                        connector_setting,
                        ToConnectorSettings(connection_settings),
                        ToConnectorSettings(connection_settings),
                        ref new_value,
                        previous_value,
                        ref cancel_change,
                        _logger);
                }
            }
            catch(Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Reads the connector's testable flag while an operation context and a default connector
        /// context are open; both are disposed before the method returns.
        /// </summary>
        public bool ConnectionTestable(IntegrationContext context)
        {
            using (var operation_context = GetOperationContext())
            using (CreateContext(context, DialogFilter.Default, null))
            {
                return operation_context.ConnectionTestable;
            }
        }

        /// <summary>
        /// Runs the connector's connection test using the adapter's settings and connection id, and
        /// returns the connector's (success, message) pair. A non-SettingsAdapter argument throws
        /// InvalidCastException, and that is not caught here.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IntegrationContext context, IIntegrationSettings connection_settings, CancellationToken cancellation_token)
        {
            var connection_settings_adapter = (SettingsAdapter)connection_settings;

            using (var operation_context = GetOperationContext())
            using (var connector_context = CreateContext(context, DialogFilter.Default, connection_settings_adapter.ConnectionId))
            {
                // The await sits inside the using blocks, so both contexts stay alive until the
                // test finishes and are disposed only afterwards; returning the task without
                // awaiting would dispose them while the test is still running.
                return await operation_context.TestConnection(connector_context, ToConnectorSettings(connection_settings), cancellation_token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Synchronously asks the connector for OAuth2 options for these settings, with the
        /// connector context bound to the adapter's connection id.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IntegrationContext context, IIntegrationSettings connection_settings)
        {
            var connection_settings_adapter = (SettingsAdapter)connection_settings;

            using (var operation_context = GetOperationContext())
            using (var connector_context = CreateContext(context, DialogFilter.Default, connection_settings_adapter.ConnectionId))
            {
                return operation_context.GetAuthenticationOptions(connector_context, ToConnectorSettings(connection_settings));
            }
        }

        /// <summary>
        /// Maps the SDK action result: Cancelled becomes UserCancelled, Success becomes
        /// UserAccepted, and every other value becomes Error.
        /// </summary>
        private static IntegrationActionResult ToIntegrationResult(ActionResult result)
        {
            switch (result)
            {
                case ActionResult.Cancelled:
                    return IntegrationActionResult.UserCancelled;

                case ActionResult.Success:
                    return IntegrationActionResult.UserAccepted;

                default:
                    return IntegrationActionResult.Error;
            }
        }

        /// <summary>
        /// Routing runs get a no-UI context, so connector code cannot open dialogs during
        /// unattended processing. Otherwise the caller's dialog filter, owner window and
        /// item-progress factory are passed through.
        /// </summary>
        private ConnectorUIContext CreateUIContext(IntegrationContext integration_context, PriraTor.Connectors.Sdk.Client.DialogFilter dialog_filter)
        {
            if (integration_context.IsRouting)
            {
                return ConnectorUIContext.NoUI(_logger);
            }

            return new ConnectorUIContext
            {
                DialogFilter = dialog_filter,
                OwnerWindow = integration_context.OwnerWindow,
                ItemProgressFactory = integration_context.ItemProgressFactory
            };
        }

        /// <summary>
        /// Builds a connector context from the host's ConnectorServices, binding this connector,
        /// the context's placeholder replacer, a UI context and an optional connection id. Callers
        /// pass null when no stored connection applies.
        /// </summary>
        private ConnectorContext CreateContext(IntegrationContext context, PriraTor.Connectors.Sdk.Client.DialogFilter dialog_filter, ConnectionId connection_id)
        {
            var connector_ui_context = CreateUIContext(context, dialog_filter);

            return context.AppContext.ConnectorServices.CreateContext(_connector, context.PlaceholderReplacer, connector_ui_context, connection_id);
        }

        /// <summary>
        /// Every caller in this class wraps the returned context in a using block, so each
        /// operation context is disposed when the calling method finishes.
        /// </summary>
        private IOperationContext GetOperationContext()
        {
            return _connector.GetOperationContext();
        }

        /// <summary>
        /// Unwraps an adapter to its ConnectorSettings. A null argument also fails the type
        /// pattern, so both null and foreign implementations raise ArgumentException rather than
        /// NullReferenceException.
        /// </summary>
        private static ConnectorSettings ToConnectorSettings(IIntegrationSettings integration_settings)
        {
            if (integration_settings is not SettingsAdapter settings)
            {
                throw new ArgumentException("IIntegrationSettings implementation must be of type SettingAdapter", nameof(integration_settings));
            }

            return settings.ConnectorSettings;
        }

        /// <summary>
        /// Shared base for all action providers. TActionProvider is the SDK action interface
        /// resolved from the operation context. TExtensionData is the extra per-provider argument
        /// type in the settings methods' signatures. Subclasses supply only the settings category
        /// used when the store keys by connector id and category.
        /// </summary>
        private abstract class ActionProviderBase<TActionProvider, TExtensionData>
            where TActionProvider : class, PriraTor.Connectors.Sdk.Client.IActionProvider
        {
            /// <summary>
            /// Gives access to the wrapper's private context helpers and to the integration events
            /// used by the executor factory.
            /// </summary>
            protected readonly ConnectorWrapper _parent;
            protected readonly IConnectorAdapter _connector;
            /// <summary>
            /// Holds the catalogue entry this provider wraps; its Id is the key used to resolve the
            /// SDK action type.
            /// </summary>
            protected readonly IClientActionInfo _actionInfo;
            protected readonly ILogger _logger;

            public ActionProviderBase(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger)
            {
                _parent = parent;
                _connector = parent._connector;
                _actionInfo = action_info;
                _logger = logger;
            }

            /// <summary>
            /// Also the lookup key in GetActionProvider, so it must match an action descriptor id
            /// known to the operation context.
            /// </summary>
            public string Id =>
                _actionInfo.Id;

            public string Name =>
                _actionInfo.DisplayName;

            /// <summary>
            /// Used only when an action settings container uses the
            /// ConnectorIdAndCategoryAndSettingId key format.
            /// </summary>
            protected abstract ConnectorSettingCategories SettingsCategory { get; }

            /// <summary>
            /// Resolves the descriptor for this action id and creates a fresh TActionProvider
            /// instance on each call. Both a missing descriptor and a null instance throw a plain
            /// Exception naming the id.
            /// </summary>
            public TActionProvider GetActionProvider(IOperationContext operation_context)
            {
                // The null-coalescing throw turns a missing descriptor into an exception right
                // away, before CreateInstance could be called on null.
                var descriptor = operation_context.GetActionDescriptorById<TActionProvider>(Id) ??
                    throw new Exception($"Could not resolve action type: Id='{Id}'");

                var action_provider = descriptor.CreateInstance<TActionProvider>();

                if (action_provider == null)
                {
                    throw new Exception($"Could not create instance of action type: TypeName={typeof(TActionProvider).Name} ActionId={Id}");
                }

                return action_provider;
            }

            /// <summary>
            /// Same routing rule as the wrapper's UI context helper, but built with
            /// ConnectorUIContext.ForWindow, which takes no dialog filter argument.
            /// </summary>
            protected ConnectorUIContext CreateUIContext(IntegrationContext context)
            {
                if (context.IsRouting)
                {
                    return ConnectorUIContext.NoUI(_logger);
                }

                return ConnectorUIContext.ForWindow(context.OwnerWindow, context.ItemProgressFactory);
            }

            /// <summary>
            /// A new factory per call. It carries the app context, the host's connector registry
            /// and the wrapper's integration events into each action execution.
            /// </summary>
            protected ConnectorActionExecutorFactory CreateConnectorActionExecutorFactory(IntegrationContext context)
            {
                return new ConnectorActionExecutorFactory(_logger, context.AppContext, context.AppContext.Integrations.Connectors, _parent._integrationEvents);
            }

            /// <summary>
            /// Returns this action's setting definitions with their default values. Like the
            /// connection version, the adapter uses NullConnectorSettingsStore.Instance and has no
            /// ConnectionId, and the connector context is opened without a connection id.
            /// </summary>
            public IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true)
            {
                using (var operation_context = _parent.GetOperationContext())
                using (var connector_context = _parent.CreateContext(context, DialogFilter.Default, null))
                {
                    var settings = new ConnectorSettings(_logger);

                    // A new action provider instance is created just to contribute its setting
                    // definitions.
                    GetActionProvider(operation_context).SettingDefinitions(connector_context, settings);

                    if (raise_initialised_event)
                    {
                        settings.OnInitialisedForEdit(connector_context, null);
                    }

                    return new SettingsAdapter(settings, NullConnectorSettingsStore.Instance);
                }
            }

            /// <summary>
            /// Same key-format switch as the connection-level version, but the category comes from
            /// the subclass's SettingsCategory. Example: a JobOutputProvider with the
            /// ConnectorIdAndCategoryAndSettingId format scopes its keys under OutputDocument.
            /// </summary>
            private IConnectorSettingsStore ConvertActionSettingsStore(ActionSettingsContainer action_settings_store)
            {
                IConnectorSettingsStore result;

                switch (action_settings_store.ConnectorSettingKeyFormat)
                {
                    case ConnectorSettingKeyFormats.SettingId:
                        result = new ConnectorSettingsStore(action_settings_store.ConnectorSettings, _logger);
                        break;

                    case ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId:
                        result = new ConnectorIdAndCategoryAwareSettingsStore(_connector.Id, SettingsCategory, action_settings_store.ConnectorSettings, _logger);
                        break;

                    default:
                        throw new NotSupportedException($"Connector setting key format is not supported: Value={action_settings_store.ConnectorSettingKeyFormat}");
                }

                return result;
            }

            /// <summary>
            /// Used by SaveSettings, which already holds populated action settings and only needs a
            /// store and manager to write them.
            /// </summary>
            protected IConnectorSettingsManager CreateActionSettingsManager(PriraTor.Connectors.Sdk.Client.ISettings action_settings, ActionSettingsContainer action_settings_store)
            {
                var connector_settings_store = ConvertActionSettingsStore(action_settings_store);

                return new ConnectorSettingsManager(action_settings, connector_settings_store, _logger);
            }

            /// <summary>
            /// Rebuilds stored action settings: add definitions, derive the store, load values,
            /// then optionally raise OnInitialisedForEdit. extension_data is accepted to satisfy
            /// the provider interfaces and is not read here.
            /// </summary>
            public IIntegrationSettings LoadSettings(IntegrationContext context, ActionSettingsContainer settings_store, TExtensionData extension_data, bool raise_initialised_event = true)
            {
                // Reads the container's settings before any other work, so a null settings_store
                // fails at this point with NullReferenceException.
                var _ = settings_store.ConnectorSettings;

                var settings = new ConnectorSettings(_logger);

                using (var operation_context = _parent.GetOperationContext())
                using (var connector_context = _parent.CreateContext(context, DialogFilter.Default, null))
                {
                    GetActionProvider(operation_context).SettingDefinitions(connector_context, settings);

                    var settings_store_arg = ConvertActionSettingsStore(settings_store);

                    var settings_manager = new ConnectorSettingsManager(settings, settings_store_arg, _logger);

                    // The manager fills the same settings instance that is wrapped and returned
                    // below.
                    settings_manager.LoadSettings();

                    if (raise_initialised_event)
                    {
                        settings.OnInitialisedForEdit(connector_context, null);
                    }

                    // The store is kept on the adapter so that requests built later can pass it as
                    // ActionSettingsStore.
                    return new SettingsAdapter(settings, settings_store_arg);
                }
            }

            /// <summary>
            /// Writes an action's settings through a store derived from settings_store.
            /// ToConnectorSettings throws ArgumentException for a non-SettingsAdapter, and unknown
            /// key formats throw NotSupportedException; neither is caught.
            /// </summary>
            public void SaveSettings(IntegrationContext context, ActionSettingsContainer settings_store, IIntegrationSettings upload_settings, TExtensionData extension_data)
            {
                var action_settings = ToConnectorSettings(upload_settings);

                var settings_manager = CreateActionSettingsManager(action_settings, settings_store);

                settings_manager.SaveSettings();
            }

            /// <summary>
            /// Browse-button handling for an action setting. The setting is looked up in
            /// action_settings, but the connector context takes its connection id from
            /// connection_settings, and the handler receives both collections so it can consult
            /// connection values. Exceptions are logged and swallowed.
            /// </summary>
            public void OnSettingBrowsing(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings action_settings,
                TExtensionData extension_data,
                string setting_id,
                ref string current_value,
                ref bool cancel_change)
            {
                try
                {
                    // Cast only to read ConnectionId. A non-adapter value throws
                    // InvalidCastException, which the catch below logs.
                    var connection_settings_adapter = (SettingsAdapter)connection_settings;

                    using (var connector_context = _parent.CreateContext(context, DialogFilter.Operate, connection_settings_adapter.ConnectionId))
                    {
                        var connector_setting = ToConnectorSettings(action_settings)[setting_id];

                        ConnectorsUtil.SettingBrowseHandler(connector_context, connector_setting,
                            ToConnectorSettings(connection_settings),
                            ToConnectorSettings(action_settings),
                            ref current_value, ref cancel_change, _logger);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }

            /// <summary>
            /// Change-notification counterpart of OnSettingBrowsing. The handler may rewrite
            /// new_value or set cancel_change by reference, and previous_value is supplied for
            /// comparison.
            /// </summary>
            public void OnSettingChanging(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings action_settings,
                TExtensionData extension_data,
                string setting_id,
                string previous_value,
                ref string new_value,
                ref bool cancel_change)
            {
                try
                {
                    var connection_settings_adapter = (SettingsAdapter)connection_settings;

                    using (var connector_context = _parent.CreateContext(context, DialogFilter.Operate, connection_settings_adapter.ConnectionId))
                    {
                        // The setting being changed belongs to the action collection, not the
                        // connection collection, even though both are passed to the handler.
                        var connector_setting = ToConnectorSettings(action_settings)[setting_id];

                        ConnectorsUtil.SettingChangeHandler(
                            connector_context,
                            connector_setting,
                            ToConnectorSettings(connection_settings),
                            ToConnectorSettings(action_settings),
                            ref new_value,
                            previous_value,
                            ref cancel_change,
                            _logger);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }

        /// <summary>
        /// Adds no members of its own; it binds the job single-document import action type to the
        /// ImportDocument settings category.
        /// </summary>
        private class JobImportProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IJobImportDocument, object>, IIntegrationJobImportProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.ImportDocument;

            public JobImportProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }
        }

        /// <summary>
        /// Binds bulk job import to the ImportDocuments category, the same category
        /// RoutingImportProvider uses.
        /// </summary>
        private class JobBulkImportProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IJobImportDocuments, object>, IIntegrationJobBulkImportProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.ImportDocuments;

            public JobBulkImportProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }
        }

        /// <summary>
        /// Binds job output to the OutputDocument category, the same category RoutingOutputProvider
        /// uses.
        /// </summary>
        private class JobOutputProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IJobOutputDocument, object>, IIntegrationJobOutputProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.OutputDocument;

            public JobOutputProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }
        }

        /// <summary>
        /// Adds KFI browse operations on top of the shared settings behaviour. Each operation
        /// builds a request that names the connector, local connection, action and both settings
        /// stores, then runs it through an executor for IAsyncKfiBrowse.
        /// </summary>
        private class KfiBrowseProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IAsyncKfiBrowse, object>, IIntegrationKfiBrowseProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.KfiBrowseValue;

            public KfiBrowseProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }

            /// <summary>
            /// Asks the action whether the field returns hidden values alongside display values.
            /// The asynchronous execution is blocked on with GetAwaiter().GetResult(), so this runs
            /// synchronously on the caller's thread. Any non-success result gives false. Exceptions
            /// are not caught.
            /// </summary>
            public bool FieldReturnsHiddenData(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings field_settings)
            {
                // Each request gets a newly constructed ConnectionProfileReference, while the
                // actual connection is identified by LocalConnectionId and
                // LocalConnectionSettingsStore taken from the adapter.
                var request = new KfiBrowseReturnsHiddenDataRequest
                {
                    ConnectorId = _connector.Id,
                    ConnectionProfileReference = new ConnectionProfileReference(),
                    LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                    LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                    ActionId = _actionInfo.Id,
                    ActionSettingsStore = ((SettingsAdapter)field_settings).SettingsStore,
                    PlaceholderReplacer = context.PlaceholderReplacer,
                    UIContext = CreateUIContext(context)
                };

                var handler = new KfiBrowseReturnsHiddenDataHandler();

                var result = CreateConnectorActionExecutorFactory(context)
                    .Create<IAsyncKfiBrowse, KfiBrowseReturnsHiddenDataRequest, KfiBrowseReturnsHiddenDataResult>(handler)
                    .ExecuteAsync(request)
                    .GetAwaiter()
                    .GetResult();

                // True requires both a successful execution and ReturnsHiddenData; for example,
                // Success with ReturnsHiddenData false yields false.
                return result.Result == ActionProviderResult.Success && result.ReturnsHiddenData;
            }

            /// <summary>
            /// Synchronously asks the action which browse type the field uses; like
            /// FieldReturnsHiddenData, it blocks on the asynchronous call and lets exceptions
            /// propagate.
            /// </summary>
            public FieldBrowseTypes GetKfiBrowseType(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings field_settings)
            {
                var request = new GetKfiBrowseTypeRequest
                {
                    ConnectorId = _connector.Id,
                    ConnectionProfileReference = new ConnectionProfileReference(),
                    LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                    LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                    ActionId = _actionInfo.Id,
                    ActionSettingsStore = ((SettingsAdapter)field_settings).SettingsStore,
                    PlaceholderReplacer = context.PlaceholderReplacer,
                    UIContext = CreateUIContext(context)
                };

                var handler = new GetKfiBrowseTypeHandler();

                var result = CreateConnectorActionExecutorFactory(context)
                    .Create<IAsyncKfiBrowse, GetKfiBrowseTypeRequest, GetKfiBrowseTypeResult>(handler)
                    .ExecuteAsync(request)
                    .GetAwaiter()
                    .GetResult();

                if (result.Result == ActionProviderResult.Success)
                {
                    return result.FieldType;
                }

                // Any non-success result falls back to FieldBrowseTypes.List instead of failing.
                return FieldBrowseTypes.List;
            }

            /// <summary>
            /// Shows the connector's browse dialog. display_values and hidden_values act as input
            /// and output: they seed the request, and on success they are cleared and refilled from
            /// the result. On a non-success result the lists are left as passed in, and the mapped
            /// result code and connector message are returned. Exceptions become an Error result
            /// with a prefixed message.
            /// </summary>
            public async Task<(IntegrationActionResult, string)> ShowBrowseDialogAsync(
                IntegrationContext context,
                 IIntegrationSettings connection_settings,
              IIntegrationSettings field_settings,
                PlaceholderReplacer placeholder_replacer,
                List<string> display_values,
                List<string> hidden_values,
               CancellationToken cancellation_token)
            {
                try
                {
                    // The request holds the caller's own list instances, not copies, so the
                    // current selections are visible to the dialog handler.
                    var request = new KfiBrowseDialogRequest
                    {
                        ConnectorId = _connector.Id,
                        ConnectionProfileReference = new ConnectionProfileReference(),
                        LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                        LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                        ActionId = _actionInfo.Id,
                        ActionSettingsStore = ((SettingsAdapter)field_settings).SettingsStore,
                        PlaceholderReplacer = context.PlaceholderReplacer,
                        UIContext = CreateUIContext(context),
                        DisplayValues = display_values,
                        HiddenValues = hidden_values
                    };

                    var handler = new KfiBrowseDialogHandler();

                    var result = await CreateConnectorActionExecutorFactory(context)
                        .Create<IAsyncKfiBrowse, KfiBrowseDialogRequest, KfiBrowseDialogResult>(handler)
                        .ExecuteAsync(request, cancellation_token);

                    // Only success replaces the lists. A null DisplayValues or HiddenValues in the
                    // result leaves that list empty after the Clear.
                    if (result.Result == ActionProviderResult.Success)
                    {
                        display_values.Clear();

                        if (result.DisplayValues != null)
                        {
                            display_values.AddRange(result.DisplayValues);
                        }

                        hidden_values.Clear();

                        if (result.HiddenValues != null)
                        {
                            hidden_values.AddRange(result.HiddenValues);
                        }

                        return (IntegrationActionResult.UserAccepted, null);
                    }

                    var error_message = result.ErrorMessage;

                    // Non-success codes go through the ToIntegrationActionResult extension, and
                    // the connector's error message is returned with them.
                    return (result.Result.ToIntegrationActionResult(), error_message);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    // Example: an exception with message "Timeout" produces the error text
                    // "ShowBrowseDialogAsync() - Timeout".
                    var error_message = "ShowBrowseDialogAsync() - " + ex.Message;

                    return (IntegrationActionResult.Error, error_message);
                }
            }

            /// <summary>
            /// Fetches the list values for a list-type field, with the same in/out use of
            /// display_values and hidden_values as ShowBrowseDialogAsync. On success both lists are
            /// replaced, and the second tuple item is null.
            /// </summary>
            public async Task<(IntegrationActionResult, string)> GetListValuesAsync(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings field_settings,
                PlaceholderReplacer placeholder_replacer,
                List<string> display_values,
                List<string> hidden_values,
                CancellationToken cancellation_token)
            {
                try
                {
                    var request = new KfiLookupValuesRequest
                    {
                        ConnectorId = _connector.Id,
                        ConnectionProfileReference = new ConnectionProfileReference(),
                        LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                        LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                        ActionId = _actionInfo.Id,
                        ActionSettingsStore = ((SettingsAdapter)field_settings).SettingsStore,
                        PlaceholderReplacer = context.PlaceholderReplacer,
                        UIContext = CreateUIContext(context),
                        DisplayValues = display_values,
                        HiddenValues = hidden_values
                    };

                    var handler = new KfiLookupValuesHandler();

                    var result = await CreateConnectorActionExecutorFactory(context)
                        .Create<IAsyncKfiBrowse, KfiLookupValuesRequest, KfiLookupValuesResult>(handler)
                        .ExecuteAsync(request, cancellation_token);

                    if (result.Result == ActionProviderResult.Success)
                    {
                        display_values.Clear();
                        // AddRange throws ArgumentNullException on a null result list, and the
                        // catch below turns that into an Error result with the prefixed message.
                        display_values.AddRange(result.DisplayValues);

                        hidden_values.Clear();
                        hidden_values.AddRange(result.HiddenValues);

                        return (IntegrationActionResult.UserAccepted, null);
                    }

                    var error_message = result.ErrorMessage;

                    return (result.Result.ToIntegrationActionResult(), error_message);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    // Example: an ArgumentNullException here yields the text "GetListValuesAsync()
                    // - " followed by that exception's message.
                    var error_message = "GetListValuesAsync() - " + ex.Message;

                    return (IntegrationActionResult.Error, error_message);
                }
            }
        }

        /// <summary>
        /// Wraps a validation action. Execution is synchronous and blocks on the asynchronous
        /// executor.
        /// </summary>
        private class ValidationProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IValidation, object>, IIntegrationValidationProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.ValidateValues;

            public ValidationProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(
                parent, action_info, logger)
            {
            }

            /// <summary>
            /// The returned result reports whether the validation call itself ran; values_are_valid
            /// reports the outcome. Example: a successful run that finds bad values returns
            /// UserAccepted with values_are_valid false. Errors are appended to validation_errors
            /// and never cleared, and values_are_valid is assigned on every path, including the
            /// exception path.
            /// </summary>
            public IntegrationActionResult ValidateValues(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings validation_settings,
                IEnumerable<string> values_to_validate,
                out bool values_are_valid,
                IList<string> validation_errors)
            {
                try
                {
                    // values_to_validate is enumerated once here with ToArray, so a lazy sequence
                    // is evaluated before the executor runs.
                    var request = new ValidateValuesRequest
                    {
                        ConnectorId = _connector.Id,
                        ConnectionProfileReference = new ConnectionProfileReference(),
                        LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                        LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                        ActionId = _actionInfo.Id,
                        ActionSettingsStore = ((SettingsAdapter)validation_settings).SettingsStore,
                        PlaceholderReplacer = context.PlaceholderReplacer,
                        UIContext = CreateUIContext(context),
                        ValuesToValidate = values_to_validate.ToArray()
                    };

                    var handler = new ValidateValuesHandler();

                    var result = CreateConnectorActionExecutorFactory(context)
                        .Create<PriraTor.Connectors.Sdk.Client.Actions.IValidation, ValidateValuesRequest, ValidateValuesResult>(handler)
                        .ExecuteAsync(request)
                        .GetAwaiter()
                        .GetResult();

                    // On success the connector's own verdict is taken, and any returned messages
                    // are appended after whatever the caller already had in validation_errors.
                    if (result.Result == ActionProviderResult.Success)
                    {
                        values_are_valid = result.ValuesAreValid;

                        if (result.ValidationErrors != null)
                        {
                            foreach (var error in result.ValidationErrors)
                            {
                                validation_errors.Add(error);
                            }
                        }

                        return IntegrationActionResult.UserAccepted;
                    }

                    // A failed execution counts as invalid, and the connector's error message is
                    // appended as a validation error; that message can be null.
                    values_are_valid = false;
                    validation_errors.Add(result.ErrorMessage);

                    return result.Result.ToIntegrationActionResult();
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    // Exceptions are reported the same way as failed executions: invalid, with the
                    // exception message appended, and an Error result.
                    values_are_valid = false;
                    validation_errors.Add(ex.Message);

                    return IntegrationActionResult.Error;
                }
            }
        }

        /// <summary>
        /// Upload provider, using SourceFields as its extension-data type. Field discovery,
        /// static-field browsing and custom fields prepare an UploadFieldInternal tree;
        /// UploadDocumentAsync then sends a document with the prepared fields through the
        /// IAsyncUploadDocument executor.
        /// </summary>
        private class UploadProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IAsyncUploadDocument, SourceFields>, IIntegrationUploadProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.UploadDocument;

            public UploadProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent,
                action_info, logger)
            {
            }

            /// <summary>
            /// Loads the action's built-in upload fields into upload_field_set. Exceptions are
            /// logged and swallowed. Because the fields are copied only after the connector call
            /// returns, a failure before the copy leaves upload_field_set unchanged.
            /// </summary>
            public void LoadUploadFields(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set)
            {
                try
                {
                    var connection_settings_adapter = (SettingsAdapter)connection_settings;

                    using (var operation_context = _parent.GetOperationContext())
                    using (var connector_context = _parent.CreateContext(context, DialogFilter.Default, connection_settings_adapter.ConnectionId))
                    {
                        // A fresh root definition collects the connector's fields before they are
                        // mapped onto the host's UploadFieldInternal structure.
                        var root_field_set = new Core.Integrations.Connectors.Upload.FieldSetDefinition("Root", false);

                        // Runs with a connector context bound to the connection's id, and receives
                        // both the connection and upload settings.
                        GetActionProvider(operation_context).GetBuiltinUploadFields(
                            connector_context,
                            ToConnectorSettings(connection_settings),
                            ToConnectorSettings(upload_settings),
                            root_field_set
                        );

                        // The read-only view is copied into upload_field_set, so later changes to
                        // root_field_set are not involved.
                        ConnectorsUtil.ApplyUploadFieldSetToUploadField(root_field_set.AsReadOnly(), upload_field_set);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }

            /// <summary>
            /// Lets the connector supply a value for one static upload field. browse_args works in
            /// both directions: its current NewValue is sent as CurrentValue. On success NewValue
            /// is replaced; on failure or exception, Cancel is set and NewValue is left as it was.
            /// </summary>
            public async Task BrowsingStaticFieldAsync(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings upload_settings,
                SourceFields source_fields,
                UploadFieldInternal root_field_set,
               UploadFieldInternal current_field_set,
                BrowseStaticFieldArgs browse_args,
               CancellationToken cancellation_token)
            {
                try
                {
                    var request = new BrowseStaticUploadFieldRequest
                    {
                        ConnectorId = _connector.Id,
                        ConnectionProfileReference = new ConnectionProfileReference(),
                        LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                        LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                        ActionId = _actionInfo.Id,
                        ActionSettingsStore = ((SettingsAdapter)upload_settings).SettingsStore,
                        PlaceholderReplacer = context.PlaceholderReplacer,
                        UIContext = CreateUIContext(context),
                        RootFieldSet = root_field_set,
                        CurrentFieldSet = current_field_set,
                        FieldName = browse_args.FieldName,
                        CurrentValue = browse_args.NewValue
                    };

                    var handler = new BrowseStaticUploadFieldHandler(_logger);

                    var result = await CreateConnectorActionExecutorFactory(context)
                        .Create<PriraTor.Connectors.Sdk.Client.Actions.IAsyncUploadDocument, BrowseStaticUploadFieldRequest, BrowseStaticUploadFieldResult>(handler)
                        .ExecuteAsync(request, cancellation_token);

                    if (result.Result == ActionProviderResult.Success)
                    {
                        // A null value from the connector is stored as an empty string, so a
                        // successful browse never leaves NewValue null.
                        browse_args.NewValue = result.NewValue ?? string.Empty;
                    }
                    else
                    {
                        browse_args.Cancel = true;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    // Exceptions cancel the browse instead of propagating, matching the
                    // non-success branch.
                    browse_args.Cancel = true;
                }
            }

            /// <summary>
            /// Asks the connector for additional upload fields for the current field set. Results
            /// are appended to custom_fields, which is not cleared first. Non-success and exception
            /// paths return a result code with a message and leave custom_fields untouched.
            /// </summary>
            public async Task<(IntegrationActionResult, string)> GetCustomUploadFieldsAsync(
              IntegrationContext context,
              IIntegrationSettings connection_settings,
              IIntegrationSettings upload_settings,
              SourceFields source_fields,
              UploadFieldInternal root_field_set,
              UploadFieldInternal current_field_set,
              List<UploadFieldInternal> custom_fields,
              CancellationToken cancellation_token)
            {
                try
                {
                    var request = new GetCustomUploadFieldsRequest
                    {
                        ConnectorId = _connector.Id,
                        ConnectionProfileReference = new ConnectionProfileReference(),
                        LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                        LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                        ActionId = _actionInfo.Id,
                        ActionSettingsStore = ((SettingsAdapter)upload_settings).SettingsStore,
                        PlaceholderReplacer = context.PlaceholderReplacer,
                        UIContext = CreateUIContext(context),
                        RootFieldSet = root_field_set,
                        CurrentFieldSet = current_field_set
                    };

                    var handler = new GetCustomUploadFieldsHandler(_logger);

                    var result = await CreateConnectorActionExecutorFactory(context)
                        .Create<PriraTor.Connectors.Sdk.Client.Actions.IAsyncUploadDocument, GetCustomUploadFieldsRequest, GetCustomUploadFieldsResult>(handler)
                        .ExecuteAsync(request, cancellation_token);

                    if (result.Result == ActionProviderResult.Success)
                    {
                        // AddRange throws on a null CustomFields, and the catch below reports that
                        // as Error with the exception message.
                        custom_fields.AddRange(result.CustomFields);

                        return (IntegrationActionResult.UserAccepted, null);
                    }

                    return (result.Result.ToIntegrationActionResult(), result.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    return (IntegrationActionResult.Error, ex.Message);
                }
            }

            public void SourceIndexChanged(
                IntegrationContext context,
                IIntegrationSettings connection_settings,
                IIntegrationSettings upload_settings,
                SourceFields previous_fields,
                SourceFields new_fields)
            {
            }

            /// <summary>
            /// Uploads one document and its optional index file with the prepared field values. It
            /// returns the connector's document references on success; otherwise it returns null
            /// references with the error text. Exceptions are logged and reported as Error with the
            /// exception message.
            /// </summary>
            public async Task<(IntegrationActionResult, IIntegrationDocumentReferences, string)> UploadDocumentAsync(
                IntegrationContext context,
                IConnectionSettingsContainer connection_settings_store,
                IIntegrationSettings connection_settings,
              ActionSettingsContainer action_settings_store,
                IIntegrationSettings upload_settings,
                UploadFieldInternal upload_field_set,
                string document_path,
                string index_file_path,
                ItemProgress item_progress,
                PlaceholderReplacer placeholder_replacer,
                IUploadIndexRecord index_record,
                PriraTor.Core.Common.AppContext app_context,
                IKfiOutputDataQuery kfi_output_data_query,
                CancellationToken cancellation_token)
            {
                try
                {
                    // Only the settings, paths, fields and KFI output query shown here are placed
                    // in the request; the other arguments are not part of it.
                    var request = new UploadDocumentRequest
                    {
                        ConnectorId = _connector.Id,
                        ConnectionProfileReference = new ConnectionProfileReference(),
                        LocalConnectionId = ((SettingsAdapter)connection_settings).ConnectionId,
                        LocalConnectionSettingsStore = ((SettingsAdapter)connection_settings).SettingsStore,
                        ActionId = _actionInfo.Id,
                        ActionSettingsStore = ((SettingsAdapter)upload_settings).SettingsStore,
                        PlaceholderReplacer = context.PlaceholderReplacer,
                        UIContext = CreateUIContext(context),
                        DocumentPath = document_path,
                        IndexFilePath = index_file_path,
                        UploadFields = upload_field_set.Fields ?? new List<UploadFieldInternal>(),
                        KfiOutputDataQuery = kfi_output_data_query
                    };

                    var handler = new UploadDocumentHandler(_logger);

                    var result = await CreateConnectorActionExecutorFactory(context)
                        .Create<PriraTor.Connectors.Sdk.Client.Actions.IAsyncUploadDocument, UploadDocumentRequest, UploadDocumentResult>(handler)
                        .ExecuteAsync(request, cancellation_token);

                    // Success is reported as UserAccepted with no error message.
                    if (result.Result == ActionProviderResult.Success)
                    {
                        return (IntegrationActionResult.UserAccepted, result.DocumentReferences, null);
                    }

                    // Non-success codes are mapped through ActionResultConverter, and the
                    // connector's error message is returned alongside null references.
                    var action_result = ActionResultConverter.ToIntegrationActionResult(result.Result);

                    return (action_result, null, result.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    return (IntegrationActionResult.Error, null, ex.Message);
                }
            }

            public bool UploadDocumentForIntegrationServices(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set, string document_path, string index_file_path, ItemProgress item_progress,
                PlaceholderReplacer placeholder_replacer, out IIntegrationDocumentReferences document_references, out string upload_error_message)
            {
                throw new NotSupportedException();
            }

            private static PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes GetValueRequiredTypeFromUploadField(UploadFieldInternal upload_field)
            {
                if (upload_field.SystemMandatory)
                {
                    return PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.SystemRequired;
                }

                if (upload_field.UserMandatory)
                {
                    return PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.UserRequired;
                }

                return PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.NotRequired;
            }
        }


        /// <summary>
        /// Shares the ImportDocuments settings category with JobBulkImportProvider, so with the
        /// category-aware key format both map their setting ids under that category for this
        /// connector.
        /// </summary>
        private class RoutingImportProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IRoutingImportDocuments, object>, IIntegrationRoutingBulkImportProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.ImportDocuments;

            public RoutingImportProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }
        }

        /// <summary>
        /// Shares the OutputDocument settings category with JobOutputProvider.
        /// </summary>
        private class RoutingOutputProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IRoutingOutputDocument, object>, IIntegrationRoutingOutputProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.OutputDocument;

            public RoutingOutputProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }
        }

        /// <summary>
        /// Uses the DataSourceLookup settings category; its behaviour otherwise comes from
        /// ActionProviderBase.
        /// </summary>
        private class DataSourceLookupProvider : ActionProviderBase<PriraTor.Connectors.Sdk.Client.Actions.IDataSourceLookup, object>, IIntegrationDataSourceLookupProvider
        {
            protected override ConnectorSettingCategories SettingsCategory { get; } = ConnectorSettingCategories.DataSourceLookup;

            public DataSourceLookupProvider(ConnectorWrapper parent, IClientActionInfo action_info, ILogger logger) : base(parent, action_info, logger)
            {
            }
        }

        /// <summary>
        /// Exposes one SDK setting through the host's IIntegrationSetting view. Reads and writes go
        /// straight to the wrapped setting, so edits made through any adapter for the same setting
        /// are seen by the owning ConnectorSettings.
        /// </summary>
        private class SettingAdapter : IIntegrationSetting
        {
            private readonly PriraTor.Connectors.Sdk.Client.ISetting _connectorSetting;

            public SettingAdapter(PriraTor.Connectors.Sdk.Client.ISetting connector_setting)
            {
                // A null setting is rejected at construction, so every member below can
                // dereference the wrapped setting.
                _connectorSetting = connector_setting ?? throw new ArgumentNullException(nameof(connector_setting));
            }

            public string Id =>
                _connectorSetting.Id;

            public string ParentId =>
                _connectorSetting.ParentId;

            public string Category =>
                _connectorSetting.Category;

            public string DisplayName =>
                _connectorSetting.DisplayName;

            public string Tooltip =>
                _connectorSetting.Tooltip;

            /// <summary>
            /// Only the ReadOnly edit mode counts as locked; every other edit mode is reported as
            /// editable.
            /// </summary>
            public bool Locked =>
                _connectorSetting.EditMode == PriraTor.Connectors.Sdk.Client.ConnectorEditModes.ReadOnly;

            /// <summary>
            /// Editor, browse button and validation kinds are converted between SDK and host enums
            /// by extension methods.
            /// </summary>
            public PropertyEditors SettingEditor =>
                _connectorSetting.SettingEditor.ConvertSettingEditorEnum();

            public PropertyBrowseButtons BrowseButtonType =>
                _connectorSetting.BrowseButtonType.ConvertBrowseButtonEnum();

            public TextBoxValidations TextBoxValidation =>
                _connectorSetting.TextBoxValidation.ConvertTextBoxValidationEnum();

            /// <summary>
            /// A null lookup list is reported as an empty sequence, so callers can enumerate
            /// without a null check.
            /// </summary>
            public IEnumerable<string> LookupValues =>
                _connectorSetting.LookupValues ?? System.Array.Empty<string>();

            /// <summary>
            /// Null default, unchecked and checked values are reported as empty strings.
            /// </summary>
            public string DefaultValue =>
                _connectorSetting.DefaultValue ?? string.Empty;

            public string UncheckedValue =>
                _connectorSetting.UncheckedValue ?? string.Empty;

            public string CheckedValue =>
                _connectorSetting.CheckedValue ?? string.Empty;

            /// <summary>
            /// Enabled, Value and Visible write through to the SDK setting, so connector handlers
            /// that read the setting later see the change.
            /// </summary>
            public bool Enabled
            {
                get => _connectorSetting.Enabled;
                set => _connectorSetting.Enabled = value;
            }

            public string Value
            {
                get => _connectorSetting.Value;
                set => _connectorSetting.Value = value;
            }

            public bool Visible
            {
                get => _connectorSetting.Visible;
                set => _connectorSetting.Visible = value;
            }
        }

        /// <summary>
        /// The only IIntegrationSettings implementation the wrapper accepts back. It pairs the
        /// ConnectorSettings holding the values with the store used to persist them, and optionally
        /// the local connection id.
        /// </summary>
        private class SettingsAdapter : IIntegrationSettings
        {
            public SettingsAdapter(ConnectorSettings connector_settings, IConnectorSettingsStore settings_store)
            {
                ConnectorSettings = connector_settings ?? throw new ArgumentNullException(nameof(connector_settings));
                SettingsStore = settings_store ?? throw new ArgumentNullException(nameof(settings_store));
            }

            /// <summary>
            /// Init-only. In this class, only LoadConnectionSettings sets it; the other settings
            /// factories leave it unset.
            /// </summary>
            public ConnectionId ConnectionId { get; init; }

            public ConnectorSettings ConnectorSettings { get; }

            public IConnectorSettingsStore SettingsStore { get; }

            /// <summary>
            /// Each indexer access creates a new SettingAdapter, so instances are not reused, but
            /// all adapters for one setting share its underlying state.
            /// </summary>
            public IIntegrationSetting this[int index] =>
                new SettingAdapter(ConnectorSettings[index]);

            public IIntegrationSetting this[string id] =>
                new SettingAdapter(ConnectorSettings[id]);

            public int Count =>
                ConnectorSettings.Count;

            public bool Contains(string id)
            {
                return ConnectorSettings.Contains(id);
            }

            public int IndexOf(string id)
            {
                return ConnectorSettings.IndexOf(id);
            }

            /// <summary>
            /// Yields adapters by index from 0 to Count - 1, rereading Count on each step, so the
            /// sequence follows the current size of the underlying collection.
            /// </summary>
            public IEnumerator<IIntegrationSetting> GetEnumerator()
            {
                for (int i = 0; i < ConnectorSettings.Count; ++i)
                {
                    yield return this[i];
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
