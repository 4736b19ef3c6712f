/*
 * Adapts one Plugin to the IIntegrationWrapper contract so the host can drive it like any other
 * integration. The constructor reads the plugin's feature flags into SupportedInterfaces once. The
 * provider properties then hand out nested provider objects that share the wrapper's plugin. Most
 * operations follow one path: CopyValuesToParameters copies host IIntegrationSettings values into
 * the plugin's UserConfigurableParameter arrays, CreateContext builds a PluginContext, and
 * PluginsUtil or the plugin's interfaces do the work. ToIntegrationSettings goes the other way,
 * turning each parameter into an IntegrationSetting whose editor is chosen from its ParameterType.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Helpers;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Configuration;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Utility;
using Microsoft.Extensions.Logging;
using ParameterType = PriraTor.Interfaces.ParameterType;
using UserConfigurableParameter = PriraTor.Interfaces.UserConfigurableParameter;
using UploadFieldMapper = PriraTor.Core.Integrations.Plugins.UploadFieldMapper;
using UploadTargetField = PriraTor.Interfaces.UploadTargetField;

namespace PriraTor.Core.Integrations.Wrappers;

/// <summary>
/// Wraps a single Plugin instance; the nested providers reach it through their _parent reference,
/// so every provider of one wrapper works against the same plugin object and its parameter arrays.
/// </summary>
internal class PluginWrapper : IIntegrationWrapper
{
    /// <summary>
    /// The wrapped plugin; it supplies identity, feature flags, parameter arrays and the
    /// connection, import, output, KFI, validation and upload interfaces.
    /// </summary>
    private readonly Plugin _plugin;
    /// <summary>
    /// Builds the PluginContext for each operation in CreateContext; it is never called at
    /// construction time.
    /// </summary>
    private readonly IPluginContextFactory _contextFactory;
    private readonly ILogger _logger;

    /// <summary>
    /// Only the plugin is null-checked here; the factory and logger are stored as given and are
    /// first used when a context is created or an error is logged.
    /// </summary>
    public PluginWrapper(Plugin plugin, IPluginContextFactory context_factory, ILogger logger)
    {
        _plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
        _contextFactory = context_factory;
        _logger = logger;

        // Identity is copied from the plugin once, so Id and Name keep the values the plugin had
        // when the wrapper was built.
        Id = _plugin.Id;
        Name = _plugin.DisplayName;

        // Computed once here; a plugin whose Supports flags change afterwards is not reflected in
        // SupportedInterfaces.
        SupportedInterfaces = GetSupportedInterfaces(_plugin);
    }

    /// <summary>
    /// Builds a flag set by OR-ing one IntegrationFilters value per supported plugin feature.
    /// Example: a plugin supporting job import and KFI browse yields SupportsImportDocument |
    /// SupportsKfiBrowsing | SupportsKfiValidation.
    /// </summary>
    private static IntegrationFilters GetSupportedInterfaces(Plugin plugin)
    {
        // Starts from SupportsNone so a plugin with no Supports flags set reports no interfaces at
        // all.
        IntegrationFilters plugin_features = IntegrationFilters.SupportsNone;

        if (plugin.SupportsJobImport)
        {
            plugin_features |= IntegrationFilters.SupportsImportDocument;
        }

        if (plugin.SupportsJobOutput)
        {
            plugin_features |= IntegrationFilters.SupportsOutputDocument;
        }

        // KFI browse support adds two flags, so KFI validation is advertised whenever browsing is,
        // since the plugin has no separate validation flag here.
        if (plugin.SupportsKfiBrowse)
        {
            plugin_features |= IntegrationFilters.SupportsKfiBrowsing;
            plugin_features |= IntegrationFilters.SupportsKfiValidation;
        }

        if (plugin.SupportsUpload)
        {
            plugin_features |= IntegrationFilters.SupportsUploadDocument;
        }

        return plugin_features;
    }

    public string Id { get; }
    public string Name { get; }
    public IntegrationFilters SupportedInterfaces { get; }

    /// <summary>
    /// Always throws NotSupportedException; ConnectionTestable returns false so callers can avoid
    /// reaching this method.
    /// </summary>
    public Task<(bool success, string error_message)> TestConnection(IntegrationContext context, IIntegrationSettings connection_settings, CancellationToken cancellation_token)
    {
        throw new NotSupportedException("Plugins do not support connection testing");
    }

    #region Job Import

    /// <summary>
    /// A new array with a new provider is created on every read of this property, and it is
    /// returned whether or not SupportsImportDocument is set.
    /// </summary>
    public IEnumerable<IIntegrationJobImportProvider> JobImportProviders => new[] { new JobImportProvider(this, _logger) };

    /// <summary>
    /// Exposes the plugin's import parameters as host settings and routes browse requests for them
    /// to the plugin together with the connection parameters.
    /// </summary>
    private class JobImportProvider : IIntegrationJobImportProvider
    {
        private readonly PluginWrapper _parent;
        /// <summary>
        /// Cached from the parent in the constructor so every method uses the same plugin as the
        /// wrapper.
        /// </summary>
        private readonly Plugin _plugin;
        private readonly ILogger _logger;

        public JobImportProvider(PluginWrapper parent, ILogger logger)
        {
            _parent = parent;
            _logger = logger;
            _plugin = parent._plugin;
        }

        /// <summary>
        /// The provider has no identity of its own; Id and Name are empty strings, as in every
        /// nested provider here.
        /// </summary>
        public string Id => string.Empty;
        public string Name => string.Empty;

        #region ADVANCED SETTINGS
        /// <summary>
        /// Converts a copy of the plugin's ImportParameters array to settings; a null array gives
        /// an empty settings collection because ToArray is skipped and ToIntegrationSettings treats
        /// null as empty.
        /// </summary>
        public IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(_plugin.ImportInterface.ImportParameters?.ToArray(), _logger);
        }

        /// <summary>
        /// Reads the stored import parameter values from the action's PluginProperties through
        /// PluginsUtil and converts them to settings.
        /// </summary>
        public IIntegrationSettings LoadSettings(IntegrationContext context, ActionSettingsContainer settings_store, object extension_data, bool raise_initialised_event)
        {
            return ToIntegrationSettings(PluginsUtil.GetPluginJobImportParameters(settings_store.PluginProperties, _plugin, _logger), _logger);
        }

        /// <summary>
        /// Persists the import settings: values are first written into the plugin's own parameter
        /// array, then each parameter is written to PluginProperties with its ID, default value,
        /// encryption and path flags.
        /// </summary>
        public void SaveSettings(IntegrationContext context, ActionSettingsContainer settings_store, IIntegrationSettings import_settings, object extension_data)
        {
            UserConfigurableParameter[] plugin_params = _plugin.ImportInterface.ImportParameters;
            // This must run before the loop, because the loop saves param.Value and would
            // otherwise store whatever values the parameters held before.
            CopyValuesToParameters(import_settings, in plugin_params);

            // A null parameter array gives p_count 0, so nothing is saved and no exception is
            // raised.
            for (int p = 0, p_count = plugin_params?.Length ?? 0; p < p_count; p++)
            {
                UserConfigurableParameter param = plugin_params[p];
                ConfigHelper.SetSettingValue(settings_store.PluginProperties, param.ID, param.DefaultValue,
                    PluginsUtil.PluginPropertyIsEncrypted(param), PluginsUtil.PluginPropertyIsPath(param), param.Value, _logger);
            }
        }

        /// <summary>
        /// Handles a browse button on an import setting by letting the plugin browse with both
        /// connection and import values as currently edited.
        /// </summary>
        public void OnSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings import_settings, object extension_data, string setting_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                // A fresh context is built for each browse so the plugin sees the current routing
                // flag, owner window and placeholder replacer.
                PluginContext plugin_context = _parent.CreateContext(context);

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_i_params = _plugin.ImportInterface.ImportParameters;

                // Both arrays are refreshed from the live settings so the plugin sees values the
                // user has typed but not yet saved.
                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(import_settings, in plugin_i_params);

                // The plugin may change current_value and cancel_change through the ref arguments;
                // those are what the host receives.
                PluginsUtil.BrowsePluginCustomParameter(plugin_context, setting_id, PluginInterfaces.Import, plugin_c_params, plugin_i_params, _plugin, ref current_value, ref cancel_change, _logger);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the host gets current_value and
                // cancel_change as they stood when the exception was raised.
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Leaves new_value and cancel_change as passed, so every change to an import setting is
        /// accepted unchanged.
        /// </summary>
        public void OnSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings import_settings, object extension_data, string setting_id, string previous_value, ref string new_value, ref bool cancel_change)
        {
        }
        #endregion
    }

    /// <summary>
    /// Plugins never expose bulk import; an empty sequence is returned.
    /// </summary>
    public IEnumerable<IIntegrationJobBulkImportProvider> JobBulkImportProviders => Enumerable.Empty<IIntegrationJobBulkImportProvider>();
    #endregion

    #region Job Output

    /// <summary>
    /// As with import, a new provider is created per read and returned regardless of
    /// SupportsOutputDocument.
    /// </summary>
    public IEnumerable<IIntegrationJobOutputProvider> JobOutputProviders => new[] { new JobOutputProvider(this, _logger) };

    /// <summary>
    /// Same pattern as JobImportProvider but bound to the plugin's OutputInterface parameters and
    /// PluginInterfaces.Output.
    /// </summary>
    private class JobOutputProvider : IIntegrationJobOutputProvider
    {
        private readonly PluginWrapper _parent;
        private readonly Plugin _plugin;
        private readonly ILogger _logger;

        public JobOutputProvider(PluginWrapper parent, ILogger logger)
        {
            _parent = parent;
            _logger = logger;
            _plugin = parent._plugin;
        }

        public string Id => string.Empty;
        public string Name => string.Empty;

        #region ADVANCED SETTINGS
        /// <summary>
        /// Converts a copy of the OutputParameters array; null gives empty settings.
        /// </summary>
        public IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(_plugin.OutputInterface.OutputParameters?.ToArray(), _logger);
        }

        /// <summary>
        /// Stored output values are read from the action's PluginProperties through PluginsUtil.
        /// </summary>
        public IIntegrationSettings LoadSettings(IntegrationContext context, ActionSettingsContainer settings_store, object extension_data, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(PluginsUtil.GetPluginJobOutputParameters(settings_store.PluginProperties, _plugin, _logger), _logger);
        }

        /// <summary>
        /// Writes output settings into the plugin's parameter array first, then saves each
        /// parameter; a null array saves nothing.
        /// </summary>
        public void SaveSettings(IntegrationContext context, ActionSettingsContainer settings_store, IIntegrationSettings output_settings, object extension_data)
        {
            UserConfigurableParameter[] plugin_params = _plugin.OutputInterface.OutputParameters;
            CopyValuesToParameters(output_settings, in plugin_params);

            for (int p = 0, p_count = plugin_params?.Length ?? 0; p < p_count; p++)
            {
                UserConfigurableParameter param = plugin_params[p];
                ConfigHelper.SetSettingValue(settings_store.PluginProperties, param.ID, param.DefaultValue,
                    PluginsUtil.PluginPropertyIsEncrypted(param), PluginsUtil.PluginPropertyIsPath(param), param.Value, _logger);
            }
        }

        /// <summary>
        /// Browses an output setting with current connection and output values copied in; the
        /// output array is passed where the import provider passes its import array.
        /// </summary>
        public void OnSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings output_settings, object extension_data, string setting_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                PluginContext plugin_context = _parent.CreateContext(context);

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_i_params = _plugin.OutputInterface.OutputParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(output_settings, in plugin_i_params);

                PluginsUtil.BrowsePluginCustomParameter(plugin_context, setting_id, PluginInterfaces.Output, plugin_c_params, plugin_i_params, _plugin, ref current_value, ref cancel_change, _logger);
            }
            catch (Exception e)
            {
                // Exceptions end up only in the log; the caller's ref values are not reset.
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Leaves new_value and cancel_change as passed, so every change to an output setting is
        /// accepted.
        /// </summary>
        public void OnSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings output_settings, object extension_data, string setting_id, string previous_value, ref string new_value, ref bool cancel_change)
        {
        }
        #endregion
    }
    #endregion

    #region KFI Browsing

    /// <summary>
    /// One KFI browse provider per read, returned regardless of SupportsKfiBrowsing.
    /// </summary>
    public IEnumerable<IIntegrationKfiBrowseProvider> KfiBrowseProviders => new[] { new DefaultKfiBrowseProvider(this, _logger) };

    /// <summary>
    /// Exposes the plugin's KFI field browse parameters and lets the host ask the plugin for field
    /// values either through a browse dialog or as a simple list.
    /// </summary>
    private class DefaultKfiBrowseProvider : IIntegrationKfiBrowseProvider
    {
        private readonly PluginWrapper _parent;
        private readonly ILogger _logger;
        private readonly Plugin _plugin;

        public DefaultKfiBrowseProvider(PluginWrapper parent, ILogger logger)
        {
            _parent = parent;
            _logger = logger;
            _plugin = parent._plugin;
        }

        public string Id => string.Empty;
        public string Name => string.Empty;

        #region ADVANCED SETTINGS
        /// <summary>
        /// Settings come from a copy of FieldBrowseParameters; a null array gives an empty
        /// collection.
        /// </summary>
        public IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(_plugin.KfiInterface.FieldBrowseParameters?.ToArray(), _logger);
        }

        public IIntegrationSettings LoadSettings(IntegrationContext context, ActionSettingsContainer settings_store, object extension_data, bool raise_initialised_event = true)
        {
            // Stored KFI browse values are read from PluginProperties through PluginsUtil.
            return ToIntegrationSettings(PluginsUtil.GetPluginKFIFieldBrowseParameters(settings_store.PluginProperties, _plugin, _logger), _logger);
        }

        /// <summary>
        /// The field settings are written into the plugin's parameters before each one is persisted
        /// with its encryption and path flags.
        /// </summary>
        public void SaveSettings(IntegrationContext context, ActionSettingsContainer settings_store, IIntegrationSettings field_settings, object extension_data)
        {
            UserConfigurableParameter[] plugin_params = _plugin.KfiInterface.FieldBrowseParameters;
            CopyValuesToParameters(field_settings, in plugin_params);

            for (int p = 0, p_count = plugin_params?.Length ?? 0; p < p_count; p++)
            {
                UserConfigurableParameter param = plugin_params[p];
                ConfigHelper.SetSettingValue(settings_store.PluginProperties, param.ID, param.DefaultValue,
                    PluginsUtil.PluginPropertyIsEncrypted(param), PluginsUtil.PluginPropertyIsPath(param), param.Value, _logger);
            }
        }

        /// <summary>
        /// Browse request for a KFI setting, passing the connection parameters and the field browse
        /// parameters under PluginInterfaces.KFI.
        /// </summary>
        public void OnSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings field_settings, object extension_data, string setting_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                PluginContext plugin_context = _parent.CreateContext(context);

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_f_params = _plugin.KfiInterface.FieldBrowseParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(field_settings, in plugin_f_params);

                PluginsUtil.BrowsePluginCustomParameter(plugin_context, setting_id, PluginInterfaces.KFI, plugin_c_params, plugin_f_params, _plugin, ref current_value, ref cancel_change, _logger);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Leaves new_value and cancel_change as passed, so every change to a KFI setting is
        /// accepted.
        /// </summary>
        public void OnSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings field_settings, object extension_data, string setting_id, string previous_value, ref string new_value, ref bool cancel_change)
        {
        }

        /// <summary>
        /// Answers whether the field yields hidden values alongside display values; the field
        /// settings are copied in first so PluginsUtil judges the values currently configured.
        /// </summary>
        public bool FieldReturnsHiddenData(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings field_settings)
        {
            UserConfigurableParameter[] plugin_params = _plugin.KfiInterface.FieldBrowseParameters;
            CopyValuesToParameters(field_settings, in plugin_params);

            return PluginsUtil.FieldReturnsHiddenData(_plugin, plugin_params, _logger);
        }

        /// <summary>
        /// Reports which browse styles the host may offer for this field, decided from the current
        /// field settings.
        /// </summary>
        public FieldBrowseTypes GetKfiBrowseType(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings field_settings)
        {
            UserConfigurableParameter[] plugin_params = _plugin.KfiInterface.FieldBrowseParameters;
            CopyValuesToParameters(field_settings, in plugin_params);

            bool uses_plugin_list = PluginsUtil.FieldUsesPluginList(_plugin, plugin_params, _logger);

            // The browse dialog is always offered; SimpleList is added only when the plugin uses a
            // list. Example: uses_plugin_list true gives BrowseDialog | SimpleList, false gives
            // BrowseDialog alone.
            var types = FieldBrowseTypes.BrowseDialog;
            if (uses_plugin_list)
                types |= FieldBrowseTypes.SimpleList;

            return types;
        }

        /// <summary>
        /// Runs the plugin's KFI browse synchronously and wraps the result in a completed task;
        /// display_values and hidden_values are both input (current selection) and output (new
        /// selection).
        /// </summary>
        public Task<(IntegrationActionResult result, string error_message)> ShowBrowseDialogAsync(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings field_settings, PlaceholderReplacer placeholder_replacer, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                var plugin_context = _parent.CreateContext(context);
                // The replacer passed by the caller replaces the one CreateContext took from the
                // IntegrationContext, so the plugin resolves placeholders with the caller's
                // replacer.
                plugin_context.PlaceholderReplacer = placeholder_replacer;

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_f_params = _plugin.KfiInterface.FieldBrowseParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(field_settings, in plugin_f_params);

                // The lists are copied to arrays because the plugin call takes ref arrays; null
                // lists become empty arrays for the call.
                string[] display_array = (display_values ?? new List<string>()).ToArray();
                string[] hidden_array = (hidden_values ?? new List<string>()).ToArray();

                // The plugin may replace both arrays and supplies a user-facing error message
                // through user_error_msg.
                var plugin_result = PluginsUtil.BrowsePluginKfiField(_plugin, plugin_c_params, plugin_f_params, plugin_context, _logger, ref display_array, ref hidden_array, out string user_error_msg);

                // The caller's lists are cleared and refilled only on UserAccepted; on cancel or
                // error they keep their previous contents. A null array returned by the plugin
                // leaves the list empty.
                if (plugin_result == PluginActionResult.UserAccepted)
                {
                    display_values.Clear();
                    display_values.AddRange(display_array ?? Array.Empty<string>());

                    hidden_values.Clear();
                    hidden_values.AddRange(hidden_array ?? Array.Empty<string>());
                }

                // PluginActionResult is mapped down to UserAccepted, UserCancelled or Error, and
                // the plugin's message is returned with it.
                return Task.FromResult((ConvertToIntegrationResult(plugin_result), user_error_msg));
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);

                // The exception text is prefixed with the method name so the message shows which
                // entry point failed.
                var user_error_msg = $"ShowBrowseDialogAsync() - {e.Message}";
                return Task.FromResult((IntegrationActionResult.Error, user_error_msg));
            }
        }

        /// <summary>
        /// Follows the same steps as ShowBrowseDialogAsync, including the BrowsePluginKfiField
        /// call, so list retrieval and dialog browsing reach the plugin the same way.
        /// </summary>
        public Task<(IntegrationActionResult result, string error_message)> GetListValuesAsync(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings field_settings, PlaceholderReplacer placeholder_replacer, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                var plugin_context = _parent.CreateContext(context);
                plugin_context.PlaceholderReplacer = placeholder_replacer;

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_f_params = _plugin.KfiInterface.FieldBrowseParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(field_settings, in plugin_f_params);

                string[] display_array = (display_values ?? new List<string>()).ToArray();
                string[] hidden_array = (hidden_values ?? new List<string>()).ToArray();

                // The lists are refilled below only when this call returns UserAccepted.
                var plugin_result = PluginsUtil.BrowsePluginKfiField(_plugin, plugin_c_params, plugin_f_params, plugin_context, _logger, ref display_array, ref hidden_array, out string user_error_msg);

                if (plugin_result == PluginActionResult.UserAccepted)
                {
                    display_values.Clear();
                    display_values.AddRange(display_array ?? Array.Empty<string>());

                    hidden_values.Clear();
                    hidden_values.AddRange(hidden_array ?? Array.Empty<string>());
                }

                return Task.FromResult((ConvertToIntegrationResult(plugin_result), user_error_msg));
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);

                // Only this prefix differs from the dialog variant's error path.
                var user_error_msg = $"GetListValuesAsync() - {e.Message}";
                return Task.FromResult((IntegrationActionResult.Error, user_error_msg));
            }
        }
        #endregion
    }
    #endregion

    #region KFI Validation

    /// <summary>
    /// One validation provider per read, returned regardless of SupportsKfiValidation.
    /// </summary>
    public IEnumerable<IIntegrationValidationProvider> ValidationProviders => new[] { new DefaultValidationProvider(this, _logger) };

    /// <summary>
    /// Exposes the plugin's validation CustomParameters as settings and passes values to the plugin
    /// for checking.
    /// </summary>
    private class DefaultValidationProvider : IIntegrationValidationProvider
    {
        private readonly PluginWrapper _parent;
        private readonly ILogger _logger;
        private readonly Plugin _plugin;

        public DefaultValidationProvider(PluginWrapper parent, ILogger logger)
        {
            _parent = parent;
            _logger = logger;
            _plugin = parent._plugin;
        }

        public string Id => string.Empty;
        public string Name => string.Empty;

        #region ADVANCED SETTINGS
        /// <summary>
        /// Settings come from a copy of ValidationInterface.CustomParameters; null gives an empty
        /// collection.
        /// </summary>
        public IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(_plugin.ValidationInterface.CustomParameters?.ToArray(), _logger);
        }

        public IIntegrationSettings LoadSettings(IntegrationContext context, ActionSettingsContainer settings_store, object extension_data, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(PluginsUtil.GetPluginFieldValidationParameters(settings_store.PluginProperties, _plugin, _logger), _logger);
        }

        /// <summary>
        /// Copies validation settings into CustomParameters and persists each parameter to
        /// PluginProperties; a null array saves nothing.
        /// </summary>
        public void SaveSettings(IntegrationContext context, ActionSettingsContainer settings_store, IIntegrationSettings field_settings, object extension_data)
        {
            UserConfigurableParameter[] plugin_params = _plugin.ValidationInterface.CustomParameters;
            CopyValuesToParameters(field_settings, in plugin_params);

            for (int p = 0, p_count = plugin_params?.Length ?? 0; p < p_count; p++)
            {
                UserConfigurableParameter param = plugin_params[p];
                ConfigHelper.SetSettingValue(settings_store.PluginProperties, param.ID, param.DefaultValue,
                    PluginsUtil.PluginPropertyIsEncrypted(param), PluginsUtil.PluginPropertyIsPath(param), param.Value, _logger);
            }
        }

        /// <summary>
        /// Browse request for a validation setting, sent to the plugin under
        /// PluginInterfaces.Validation with connection and validation values copied in.
        /// </summary>
        public void OnSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings validation_settings, object extension_data, string setting_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                PluginContext plugin_context = _parent.CreateContext(context);

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_f_params = _plugin.ValidationInterface.CustomParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(validation_settings, in plugin_f_params);

                PluginsUtil.BrowsePluginCustomParameter(plugin_context, setting_id, PluginInterfaces.Validation, plugin_c_params, plugin_f_params, _plugin, ref current_value, ref cancel_change, _logger);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Leaves new_value and cancel_change as passed, so every change to a validation setting is
        /// accepted.
        /// </summary>
        public void OnSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings validation_settings, object extension_data, string setting_id, string previous_value, ref string new_value, ref bool cancel_change)
        {
        }

        /// <summary>
        /// Validates the given values through the plugin, filling validation_errors and reporting
        /// the outcome both as values_are_valid and as an action result.
        /// </summary>
        public IntegrationActionResult ValidateValues(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings validation_settings, IEnumerable<string> values_to_validate, out bool values_are_valid, IList<string> validation_errors)
        {
            // Set before the try so that an exception before the plugin call still leaves the out
            // value false.
            values_are_valid = false;

            try
            {
                PluginContext plugin_context = _parent.CreateContext(context);

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_f_params = _plugin.ValidationInterface.CustomParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(validation_settings, in plugin_f_params);

                // PluginsUtil sets values_are_valid and appends to validation_errors; the returned
                // PluginActionResult is mapped with ConvertToIntegrationResult.
                var plugin_result = PluginsUtil.ValidateValues(_plugin, plugin_c_params, plugin_f_params, values_to_validate, plugin_context, out values_are_valid, validation_errors, _logger);
                return ConvertToIntegrationResult(plugin_result);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);

                // The exception message is added to the caller's error list so it appears with any
                // plugin errors already collected.
                validation_errors.Add(e.Message);
                return IntegrationActionResult.Error;
            }
        }
        #endregion
    }
    #endregion

    #region Upload
    /// <summary>
    /// One upload provider per read, returned regardless of SupportsUploadDocument.
    /// </summary>
    public IEnumerable<IIntegrationUploadProvider> UploadProviders => new[] { new DefaultUploadProvider(this, _logger) };

    /// <summary>
    /// Handles upload settings, the field list shown to the user, static and custom field browsing,
    /// and the upload itself, connecting and disconnecting the plugin around interactive field
    /// operations.
    /// </summary>
    private class DefaultUploadProvider : IIntegrationUploadProvider
    {
        private readonly PluginWrapper _parent;
        private readonly Plugin _plugin;
        private readonly ILogger _logger;

        public DefaultUploadProvider(PluginWrapper parent, ILogger logger)
        {
            _parent = parent;
            _logger = logger;
            _plugin = parent._plugin;
        }

        public string Id => string.Empty;
        public string Name => string.Empty;

        #region ADVANCED SETTINGS
        /// <summary>
        /// Unlike the other providers, defaults come from clones built by
        /// PluginsUtil.CloneParametersWithDefaultValues rather than from a copy of the current
        /// parameter array.
        /// </summary>
        public IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true)
        {
            var plugin_params = PluginsUtil.CloneParametersWithDefaultValues(_plugin.UploadInterface.UploadParameters);
            return ToIntegrationSettings(plugin_params, _logger);
        }

        /// <summary>
        /// Stored upload values are read from the action's PluginProperties through PluginsUtil.
        /// </summary>
        public IIntegrationSettings LoadSettings(IntegrationContext context, ActionSettingsContainer settings_store, SourceFields source_fields, bool raise_initialised_event = true)
        {
            return ToIntegrationSettings(PluginsUtil.GetPluginUploadParameters(settings_store.PluginProperties, _plugin, _logger), _logger);
        }

        /// <summary>
        /// Upload settings are written into UploadParameters and then each parameter is persisted
        /// with its encryption and path flags; a null array saves nothing.
        /// </summary>
        public void SaveSettings(IntegrationContext context, ActionSettingsContainer settings_store, IIntegrationSettings upload_settings, SourceFields source_fields)
        {
            UserConfigurableParameter[] plugin_params = _plugin.UploadInterface.UploadParameters;
            CopyValuesToParameters(upload_settings, in plugin_params);

            for (int p = 0, p_count = plugin_params?.Length ?? 0; p < p_count; p++)
            {
                UserConfigurableParameter param = plugin_params[p];
                ConfigHelper.SetSettingValue(settings_store.PluginProperties, param.ID, param.DefaultValue,
                    PluginsUtil.PluginPropertyIsEncrypted(param), PluginsUtil.PluginPropertyIsPath(param), param.Value, _logger);
            }
        }

        /// <summary>
        /// Browse request for an upload setting, sent under PluginInterfaces.Upload with connection
        /// and upload values copied in.
        /// </summary>
        public void OnSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, string setting_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                PluginContext plugin_context = _parent.CreateContext(context);

                UserConfigurableParameter[] plugin_c_params = _plugin.ConnectionInterface.ConnectionParameters;
                UserConfigurableParameter[] plugin_f_params = _plugin.UploadInterface.UploadParameters;

                CopyValuesToParameters(connection_settings, in plugin_c_params);
                CopyValuesToParameters(upload_settings, in plugin_f_params);

                PluginsUtil.BrowsePluginCustomParameter(plugin_context, setting_id, PluginInterfaces.Upload, plugin_c_params, plugin_f_params, _plugin, ref current_value, ref cancel_change, _logger);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Leaves new_value and cancel_change as passed, so every change to an upload setting is
        /// accepted.
        /// </summary>
        public void OnSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, string property_id, string previous_value, ref string new_value, ref bool cancel_change)
        {
            // do nothing
        }

        /// <summary>
        /// Fills upload_field_set with the plugin's built-in fields, the available field types and
        /// the arbitrary-name flag, each step depending on the plugin's TriState answer.
        /// </summary>
        public void LoadUploadFields(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set)
        {
            try
            {
                // The plugin's result is compared with TriState.True; any other value leaves the
                // field list unchanged.
                var target_fields = Array.Empty<UploadTargetField>();
                if (_plugin.UploadInterface.GetBuiltinUploadFields(ref target_fields) == (int)TriState.True)
                {
                    // Fields are appended, not replaced, so calling this twice on the same field
                    // set adds the built-in fields twice.
                    upload_field_set.Fields.AddRange(UploadFieldMapper.Map(target_fields ?? Array.Empty<UploadTargetField>()));
                }

                // AvailableTypes is set only when the plugin answers True; otherwise it keeps its
                // previous value.
                string[] type_list = Array.Empty<string>();
                if (_plugin.UploadInterface.GetUploadFieldTypes(ref type_list) == (int)TriState.True)
                {
                    upload_field_set.AvailableTypes = type_list ?? Array.Empty<string>();
                }

                var upload_params = _plugin.UploadInterface.UploadParameters;
                // Upload settings are copied in first so the plugin decides the arbitrary-name
                // flag from the values currently configured.
                CopyValuesToParameters(upload_settings, in upload_params);

                upload_field_set.AllowArbitraryFieldNameEntry = _plugin.UploadInterface.AllowArbitraryFieldNameEntry(ref upload_params);
            }
            catch (Exception e)
            {
                // Errors are logged only; fields and types added before the exception stay in
                // upload_field_set.
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// GUI event for browsing a field value.
        /// </summary>
        public Task BrowsingStaticFieldAsync(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, UploadFieldInternal root_field_set, UploadFieldInternal current_field_set, BrowseStaticFieldArgs browse_args, CancellationToken cancellation_token)
        {
            // Properties cannot be passed by ref, so NewValue and Cancel go through locals and are
            // written back after the call.
            var new_value = browse_args.NewValue;
            var cancel_change = browse_args.Cancel;

            BrowsingStaticFieldCore(context, connection_settings, upload_settings, source_fields, root_field_set, current_field_set,
                browse_args.FieldName, ref new_value, ref cancel_change);

            // Written back even if the core method changed nothing, so browse_args ends with the
            // same or updated values.
            browse_args.NewValue = new_value;
            browse_args.Cancel = cancel_change;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Connects the plugin, asks it to browse a value for one static field, and always detaches
        /// the context and disconnects afterwards.
        /// </summary>
        private void BrowsingStaticFieldCore(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, UploadFieldInternal root_field_set, UploadFieldInternal current_field_set, string field_name, ref string field_value, ref bool cancel_change)
        {
            try
            {
                // plugin_connected also decides in the finally block whether Disconnect is called,
                // so it must reflect the last connection attempt.
                bool plugin_connected = false, plugin_uploading = false;

                PluginContext plugin_context = _parent.CreateContext(context);
                // The context is attached before connecting and detached in the finally block, so
                // the plugin has a context for the whole operation.
                _plugin.AttachContext(plugin_context);

                try
                {
                    string user_error_message = null;
                    // Up to three attempts. Once a connection succeeds the method returns after
                    // the switch, so later attempts happen only when ConnectPlugin fails. Example:
                    // failing twice then connecting makes three Connect calls and one browse.
                    for (int attempt = 1; attempt <= 3 && (!plugin_connected || plugin_uploading); attempt++)
                    {
                        // Each attempt copies the connection settings again and overwrites
                        // user_error_message, so after three failures only the last message
                        // remains.
                        plugin_connected = _parent.ConnectPlugin(plugin_context, connection_settings, out user_error_message);
                        plugin_uploading = false;

                        if (plugin_connected)
                        {
                            // The root field set's fields are mapped to plugin target fields so
                            // the plugin can see the document-level static field values while
                            // browsing.
                            var upload_targets_root_document_scope = UploadFieldMapper.Map(root_field_set.Fields?.ToArray() ?? Array.Empty<UploadFieldInternal>());

                            var plugin_parameters = _plugin.UploadInterface.UploadParameters;
                            CopyValuesToParameters(upload_settings, in plugin_parameters);

                            // The plugin may change field_value and the parameter and target
                            // arrays through ref; its int result is compared with TriState values.
                            switch (_plugin.UploadInterface.BrowseStaticFieldValue(field_name, ref field_value, ref plugin_parameters, ref upload_targets_root_document_scope))
                            {
                                // False marks the change as cancelled; field_value keeps whatever
                                // the plugin left in it.
                                case (int)TriState.False:
                                    cancel_change = true;
                                    break;

                                // Cancel sets plugin_uploading, but the return after the switch
                                // ends the method, so no further attempt is made from this case.
                                case (int)TriState.Cancel:
                                    plugin_uploading = true;
                                    break;

                                case (int)TriState.True:
                                    break;

                                // Any result outside the three TriState values shows the plugin
                                // context's error messages with the fallback text and logs the
                                // failure.
                                default:
                                    PluginsUtil.DisplayUserErrorMessages(plugin_context, $"Failed to browse static field '{field_name}'.");
                                    _logger.LogError($"Failed to browse field {field_name}");
                                    break;
                            }

                            // Reached after any plugin answer, so only connection failures fall
                            // through to the message box below.
                            return;
                        }
                    }

                    // Shown only after three failed connections; the text is the last message
                    // produced by ConnectPlugin.
                    System.Windows.Forms.MessageBox.Show(user_error_message, $"Failed to connect to {_plugin.DisplayName}", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs on every exit path including returns and exceptions; Disconnect(false)
                    // is skipped when the last attempt did not connect.
                    _plugin.DetachContext();
                    if (plugin_connected)
                    {
                        _plugin.ConnectionInterface.Disconnect(false);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// GUI event for browsing custom fields.
        /// </summary>
        public Task<(IntegrationActionResult result, string error_message)> GetCustomUploadFieldsAsync(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, UploadFieldInternal root_field_set, UploadFieldInternal current_field_set, List<UploadFieldInternal> custom_fields, CancellationToken cancellation_token)
        {
            // Runs the core method synchronously and returns its result and message as a completed
            // task.
            var result = GetCustomUploadFieldsCore(context, connection_settings, upload_settings, source_fields, root_field_set, current_field_set,
                custom_fields, out string error_message);

            return Task.FromResult((result, error_message));
        }

        /// <summary>
        /// Connects the plugin and asks it for user-defined upload fields, adding any it returns to
        /// custom_fields; returns UserAccepted, UserCancelled or Error.
        /// </summary>
        private IntegrationActionResult GetCustomUploadFieldsCore(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, UploadFieldInternal root_field_set, UploadFieldInternal current_field_set, List<UploadFieldInternal> custom_fields, out string user_error_message)
        {
            // Set first so that every path, including the exception handler, leaves a defined
            // value for the out parameter.
            user_error_message = null;

            try
            {
                bool plugin_connected = false, plugin_uploading = false;

                PluginContext plugin_context = _parent.CreateContext(context);
                _plugin.AttachContext(plugin_context);

                try
                {
                    // Up to three attempts, repeated when the connection fails or when the plugin
                    // answers Cancel. Example: connect, Cancel, connect, Cancel, connect, Cancel
                    // ends the loop and returns Error.
                    for (int attempt = 1; attempt <= 3 && (!plugin_connected || plugin_uploading); attempt++)
                    {
                        plugin_connected = _parent.ConnectPlugin(plugin_context, connection_settings, out user_error_message);
                        plugin_uploading = false;

                        if (plugin_connected)
                        {
                            // Document scoped target fields must be mapped so the plugin has knowledge of existing static field values
                            var upload_targets_root_document_scope = UploadFieldMapper.Map(root_field_set.Fields?.ToArray() ?? Array.Empty<UploadFieldInternal>());

                            var plugin_parameters = _plugin.UploadInterface.UploadParameters;
                            CopyValuesToParameters(upload_settings, in plugin_parameters);

                            // Starts as null; the plugin fills it through ref, and a null result
                            // is mapped as an empty array.
                            UploadTargetField[] plugin_target_fields = null;
                            // Here Cancel leads to another attempt, unlike BrowseStaticFieldValue,
                            // where the method returns after one answer.
                            switch (_plugin.UploadInterface.GetCustomUploadFields(ref upload_targets_root_document_scope, ref plugin_parameters, ref plugin_target_fields))
                            {
                                case (int)TriState.True:
                                    custom_fields.AddRange(UploadFieldMapper.Map(plugin_target_fields ?? Array.Empty<UploadTargetField>()));

                                    return IntegrationActionResult.UserAccepted;

                                case (int)TriState.False:
                                    return IntegrationActionResult.UserCancelled;

                                // The loop condition stays true through plugin_uploading, so the
                                // next attempt calls ConnectPlugin again.
                                case (int)TriState.Cancel:
                                    plugin_uploading = true;
                                    break;

                                // An unexpected result builds the error text from the plugin
                                // context's messages with a fallback naming the plugin.
                                default:
                                    user_error_message = PluginsUtil.GetUserErrorMessages(plugin_context, $"Failed to get the custom fields for {_plugin.DisplayName}");

                                    return IntegrationActionResult.Error;
                            }
                        }
                    }

                    // Reached after three failed connections, or three Cancel answers; in the
                    // latter case user_error_message is null, because the last successful
                    // ConnectPlugin cleared it.
                    return IntegrationActionResult.Error;
                }
                finally
                {
                    // The context is detached and, if the last attempt connected, the plugin is
                    // disconnected on every exit path.
                    _plugin.DetachContext();
                    if (plugin_connected)
                    {
                        _plugin.ConnectionInterface.Disconnect(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from context creation, connection or mapping become an Error result
                // carrying the exception message.
                _logger.LogError("{ex}", e);
                user_error_message = e.Message;

                return IntegrationActionResult.Error;
            }
        }

        /// <summary>
        /// Changing the source index needs no action from a plugin; the method does nothing.
        /// </summary>
        public void SourceIndexChanged(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields previous_fields, SourceFields new_fields)
        {
        }

        /// <summary>
        /// Shared upload path for UploadDocumentAsync and UploadDocumentForIntegrationServices:
        /// builds parameter arrays, splits fields into built-in and custom, then delegates to
        /// PluginsUtil.UploadDocument.
        /// </summary>
        private bool UploadDocumentInternal(IntegrationContext context,
                                            IIntegrationSettings connection_settings,
                                            IIntegrationSettings upload_settings,
                                            UploadFieldInternal upload_field_set,
                                            string document_path,
                                            string index_file_path,
                                            ItemProgress item_progress,
                                            PlaceholderReplacer placeholder_replacer,
                                            out IIntegrationDocumentReferences document_references,
                                            out string upload_error_message)
        {
            // Both out values are set before any work so an exception path still returns defined
            // values.
            document_references = null;
            upload_error_message = string.Empty;

            try
            {
                // Parameters are cloned with defaults and then overlaid with the connection
                // settings, so a value missing from the settings falls back to its default.
                var plugin_parameters = PluginsUtil.CloneParametersWithDefaultValues(_plugin.ConnectionInterface.ConnectionParameters);
                CopyValuesToParameters(connection_settings, in plugin_parameters);

                // Upload parameters follow the same clone-then-overlay rule as the connection
                // parameters.
                var upload_parameters = PluginsUtil.CloneParametersWithDefaultValues(_plugin.UploadInterface.UploadParameters);
                CopyValuesToParameters(upload_settings, in upload_parameters);

                // Fields are split by UserCustom. Example: fields A (built-in) and B (UserCustom)
                // give static fields [A] and custom fields [B], each mapped separately.
                var builtin_fields_mapped = upload_field_set.Fields.Where(x => false == x.UserCustom).ToArray();
                var tf_static_fields = UploadFieldMapper.Map(builtin_fields_mapped);

                var custom_fields_mapped = upload_field_set.Fields.Where(x => x.UserCustom).ToArray();
                var tf_custom_fields = UploadFieldMapper.Map(custom_fields_mapped);

                // The context is created only after the fields are mapped, so a mapping exception
                // is caught before any context exists.
                var plugin_context = _parent.CreateContext(context);

                // PluginsUtil performs the upload and sets the document references and error
                // message; its bool result becomes this method's result.
                return PluginsUtil.UploadDocument(_plugin, plugin_context, document_path, index_file_path, plugin_parameters, upload_parameters, tf_static_fields, tf_custom_fields, item_progress, placeholder_replacer, out document_references, out upload_error_message, _logger);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
                upload_error_message = e.Message;

                return false;
            }
        }

        /// <summary>
        /// This method is invoked whenever PriraTor uploads a document.
        /// </summary>
        /// <param name="context">Context object providing access to the app process.</param>
        /// <param name="connection_settings">Connection interface settings.</param>
        /// <param name="upload_settings">Upload interface settings.</param>
        /// <param name="upload_field_set">Field set object providing fields with current values.</param>
        /// <param name="document_path">Full document path with extension.</param>
        /// <param name="index_file_path">Full index file path with extension.</param>
        /// <param name="placeholder_replacer">Placeholder replacement object for any string field parameters.</param>
        /// <returns>Integration upload result as an enum value.</returns>
        public Task<(IntegrationActionResult result, IIntegrationDocumentReferences document_references, string upload_error_message)> UploadDocumentAsync(IntegrationContext context,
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
                                                                                          Core.Common.AppContext app_context,
                                                                                          IKfiOutputDataQuery kfi_output_data_query,
                                                                                          CancellationToken cancellation_token)
        {
            // The bool result maps to UserAccepted on success and Error on failure; the upload
            // runs synchronously and is wrapped in a completed task.
            var result = UploadDocumentInternal(context, connection_settings, upload_settings, upload_field_set, document_path, index_file_path, item_progress, placeholder_replacer, out var document_references, out var upload_error_message);

            return Task.FromResult((result ? IntegrationActionResult.UserAccepted : IntegrationActionResult.Error, document_references, upload_error_message));
        }

        /// <summary>
        /// Privately identical to UploadDocument but has it's parameters extended with those required to update the
        /// IIntegrationServices IO results with the writable properties of IIntegrationDocumentReference i.e.
        /// PageCount and DocumentOutputPath.
        /// </summary>
        public bool UploadDocumentForIntegrationServices(IntegrationContext context,
                                                         IIntegrationSettings connection_settings,
                                                         IIntegrationSettings upload_settings,
                                                         UploadFieldInternal upload_field_set,
                                                         string document_path, string index_file_path,
                                                         ItemProgress item_progress,
                                                         PlaceholderReplacer placeholder_replacer,
                                                         out IIntegrationDocumentReferences document_references,
                                                         out string upload_error_message)
        {
            // Returns the bool from the shared upload path directly, together with the document
            // references and error message.
            return UploadDocumentInternal(context, connection_settings, upload_settings, upload_field_set, document_path, index_file_path, item_progress, placeholder_replacer, out document_references, out upload_error_message);
        }

        #endregion
    }
    #endregion

    #region Routing and Data Sources

    /// <summary>
    /// Plugins provide no routing import, routing output or data source lookup; all three
    /// properties return empty sequences.
    /// </summary>
    public IEnumerable<IIntegrationRoutingBulkImportProvider> RoutingImportProviders => Enumerable.Empty<IIntegrationRoutingBulkImportProvider>();

    public IEnumerable<IIntegrationRoutingOutputProvider> RoutingOutputProviders => Enumerable.Empty<IIntegrationRoutingOutputProvider>();

    public IEnumerable<IIntegrationDataSourceLookupProvider> DataSourceLookupProviders => Enumerable.Empty<IIntegrationDataSourceLookupProvider>();

    #endregion

    #region Get Connection Settings
    /// <summary>
    /// Get the default values for the wrapped Plugin's associated connection parameters.
    /// </summary>
    /// <param name="context">A provider-independant reference encapsulating references to application-level resources.</param>
    /// <returns>Default values for the wrapped Plugin's associated connection parameters</returns>
    public IIntegrationSettings DefaultConnectionSettings(IntegrationContext context, bool raise_initialised_event = true)
    {
        // A copy of the connection parameter array is converted; a null array gives an empty
        // settings collection.
        var plugin_params = _plugin.ConnectionInterface.ConnectionParameters?.ToArray();

        return ToIntegrationSettings(plugin_params, _logger);
    }

    /// <summary>
    /// Get values for the wrapped Plugin's associated connection parameters from persistent storage if available.
    /// </summary>
    /// <param name="context">A provider-independant reference encapsulating references to application-level resources.</param>
    /// <param name="settings_store">Reference to the object containing persistent settings storage</param>
    /// <returns>Persisted values for the wrapped Plugin's associated connection parameters if previously saved, otherwise default values</returns>
    public IIntegrationSettings LoadConnectionSettings(IntegrationContext context, IConnectionSettingsContainer settings_store, bool raise_initialised_event = true)
    {
        // Stored connection values are read from the connection container's PluginSettings through
        // PluginsUtil.
        var plugin_params = PluginsUtil.GetPluginConnectionParameters(settings_store.PluginSettings, _plugin, _logger);

        return ToIntegrationSettings(plugin_params, _logger);
    }

    /// <summary>
    /// Save values for the wrapped Plugin's associated connection parameters.
    /// </summary>
    /// <param name="context">A provider-independant reference encapsulating references to application-level resources.</param>
    /// <param name="settings_store">Reference to the object containing persistent settings storage</param>
    /// <param name="connection_settings">Reference to the object containing the connection settings to save</param>
    public void SaveConnectionSettings(IntegrationContext context, IConnectionSettingsContainer settings_store, IIntegrationSettings connection_settings)
    {
        // Connection settings are copied into the plugin's own ConnectionParameters before each
        // parameter is saved into PluginSettings.Properties with its encryption and path flags; a
        // null array saves nothing.
        var plugin_params = _plugin.ConnectionInterface.ConnectionParameters;
        CopyValuesToParameters(connection_settings, in plugin_params);

        for (int p = 0, p_count = plugin_params?.Length ?? 0; p < p_count; p++)
        {
            UserConfigurableParameter param = plugin_params[p];
            ConfigHelper.SetSettingValue(settings_store.PluginSettings.Properties, param.ID, param.DefaultValue,
                PluginsUtil.PluginPropertyIsEncrypted(param), PluginsUtil.PluginPropertyIsPath(param), param.Value, _logger);
        }
    }

    #endregion

    #region Browsing and Changing Connection Settings

    /// <summary>
    /// Log a raised event when the user has requested a browse operation for a single property within the wrapped Plugin's associated connection interface.
    /// </summary>
    /// <param name="context">A provider-independant reference encapsulating references to application-level resources.</param>
    /// <param name="connection_settings">Reference to the object containing the connection settings to use for the operation</param>
    /// <param name="setting_id">Identifier for the property being browsed</param>
    /// <param name="current_value">Reference to the current value of the property being browsed</param>
    /// <param name="cancel_change">Reference flag which will be set if the user has cancelled the property being browsed</param>
    public void ConnectionSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, string setting_id, ref string current_value, ref bool cancel_change)
    {
        try
        {
            // A new context is created for the browse, as in the provider browse handlers.
            PluginContext plugin_context = CreateContext(context);

            var plugin_params = _plugin.ConnectionInterface.ConnectionParameters;
            CopyValuesToParameters(connection_settings, in plugin_params);

            // The second parameter set is null because only connection parameters are involved in
            // this browse.
            PluginsUtil.BrowsePluginCustomParameter(plugin_context, setting_id, PluginInterfaces.Connection, plugin_params, null, _plugin, ref current_value, ref cancel_change, _logger);
        }
        catch (Exception e)
        {
            // Failures are logged and swallowed; the ref values stay as they were when the
            // exception was raised.
            _logger.LogError("{ex}", e);
        }
    }

    /// <summary>
    /// Log a raised event when the user has requested a change operation for a single property within the wrapped Plugin's associated connection interface.
    /// </summary>
    /// <param name="context">A provider-independant reference encapsulating references to application-level resources.</param>
    /// <param name="connection_settings">Reference to the object containing the connection settings to use for the operation</param>
    /// <param name="setting_id">Identifier for the property being changed</param>
    /// <param name="previous_value">Reference to the previous value of the property being changed</param>
    /// <param name="new_value">Reference to the new value of the property being changed</param>
    /// <param name="cancel_change">Reference flag which will be set if the user has cancelled the property being changed</param>
    public void ConnectionSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, string setting_id, string previous_value, ref string new_value, ref bool cancel_change)
    {
    }

    #endregion

    #region Connection Handling Operations

    /// <summary>
    /// Builds a PluginContext for this plugin from the host context. The owner window handle is
    /// IntPtr.Zero when there is no owner window; the KFI browse methods replace the placeholder
    /// replacer afterwards.
    /// </summary>
    [SuppressMessage("Usage", "CA2254:Template should be a static expression")]
    private PluginContext CreateContext(IntegrationContext context)
    {
        return _contextFactory.CreateContext(_plugin.Id, context.IsRouting, context.OwnerWindow?.Handle ?? IntPtr.Zero, context.PlaceholderReplacer, context.PluginAdhocSettings);
    }

    #endregion

    #region OAuth2 setup
    /// <summary>
    /// Plugins offer no OAuth2 options; null is always returned.
    /// </summary>
    public OAuth2AuthenticationOptions GetAuthenticationOptions(IntegrationContext context, IIntegrationSettings connection_settings)
    {
        return null;
    }

    #endregion

    #region TestConnection

    /// <summary>
    /// Always false, matching TestConnection, which throws NotSupportedException.
    /// </summary>
    public bool ConnectionTestable(IntegrationContext context)
    {
        return false;
    }

    #endregion

    #region UTILITY METHODS

    /// <summary>
    /// Maps a plugin result to a host result; UserAccepted and UserCancelled pass through and every
    /// other value becomes Error.
    /// </summary>
    private static IntegrationActionResult ConvertToIntegrationResult(PluginActionResult action_result)
    {
        switch (action_result)
        {
            case PluginActionResult.UserAccepted:
                return IntegrationActionResult.UserAccepted;

            case PluginActionResult.UserCancelled:
                return IntegrationActionResult.UserCancelled;

            default:
                return IntegrationActionResult.Error;
        }
    }

    /// <summary>
    /// Connects the plugin with the current connection settings; on failure returns false with
    /// messages gathered from the context, using the fallback text naming the plugin.
    /// </summary>
    private bool ConnectPlugin(PluginContext plugin_context, IIntegrationSettings connection_settings, out string user_error_message)
    {
        var plugin_params = _plugin.ConnectionInterface.ConnectionParameters;
        // The connection settings are copied into ConnectionParameters on every call so each retry
        // uses the latest values.
        CopyValuesToParameters(connection_settings, in plugin_params);

        // Connect takes the array by ref; the method's outcome depends only on the returned bool.
        if (_plugin.ConnectionInterface.Connect(ref plugin_params))
        {
            user_error_message = null;
            return true;
        }

        // GetUserErrorMessages receives the context so any messages the plugin reported during
        // Connect can be collected.
        user_error_message = PluginsUtil.GetUserErrorMessages(plugin_context, $"Failed to connect to {_plugin.DisplayName}");
        return false;
    }

    /// <summary>
    /// Turns each plugin parameter into one IntegrationSetting in array order; the settings object
    /// gets the logger.
    /// </summary>
    private static IIntegrationSettings ToIntegrationSettings(UserConfigurableParameter[] parameters, ILogger logger)
    {
        IntegrationSettings integration_settings = new IntegrationSettings(logger);
        // A null array is treated as empty, so the result is an empty settings collection rather
        // than an exception.
        parameters = parameters ?? Array.Empty<UserConfigurableParameter>();

        foreach (var upc in parameters)
        {
            integration_settings.Add(ToIntegrationSetting(upc));
        }

        return integration_settings;
    }

    /// <summary>
    /// Chooses editor, validation, browse button and lock state from the ParameterType, then copies
    /// the parameter's identity, tooltip, values and lookup list into a new IntegrationSetting.
    /// </summary>
    private static IntegrationSetting ToIntegrationSetting(UserConfigurableParameter plugin_parameter)
    {
        PropertyEditors editor_type = PropertyEditors.TextBoxPropertyEditor;
        TextBoxValidations text_validation = TextBoxValidations.NoValidation;
        PropertyBrowseButtons button_type = PropertyBrowseButtons.CustomBrowseButton;
        bool show_button_edit_mode = false;

        // Example: Directory gives a text box with a FolderBrowseButton; WholeNumber gives a plain
        // text box with PositiveIntegerValidation; unknown types fall through to the String
        // defaults.
        switch (plugin_parameter.ParameterType)
        {
            case ParameterType.CustomFilePath:
                editor_type = PropertyEditors.TextWithBrowseButtonPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                break;

            // Same as CustomFilePath except that show_button_edit_mode is set, which later becomes
            // Locked = true.
            case ParameterType.CustomFilePathWithKeywords:
                editor_type = PropertyEditors.TextWithBrowseButtonPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                show_button_edit_mode = true;
                break;

            case ParameterType.FilePath:
                editor_type = PropertyEditors.TextWithBrowseButtonPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.FileBrowseButton;
                break;

            case ParameterType.Directory:
                editor_type = PropertyEditors.TextWithBrowseButtonPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.FolderBrowseButton;
                break;

            // CustomList is the other type that sets show_button_edit_mode, so it too produces a
            // locked setting.
            case ParameterType.CustomList:
                editor_type = PropertyEditors.ComboBoxPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                show_button_edit_mode = true;
                break;

            case ParameterType.AutomaticList:
                editor_type = PropertyEditors.ComboBoxPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                break;

            case ParameterType.EncryptedString:
                editor_type = PropertyEditors.PasswordPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                break;

            case ParameterType.WholeNumber:
                editor_type = PropertyEditors.TextBoxPropertyEditor;
                text_validation = TextBoxValidations.PositiveIntegerValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                break;

            case ParameterType.String:
            default:
                editor_type = PropertyEditors.TextBoxPropertyEditor;
                text_validation = TextBoxValidations.NoValidation;
                button_type = PropertyBrowseButtons.CustomBrowseButton;
                break;
        }

        // A checkbox-valued parameter overrides the editor chosen above but keeps its validation,
        // button and lock state. Example: a CustomList parameter with checkbox values becomes a
        // CheckBoxPropertyEditor that is still Locked.
        if (PluginsUtil.PluginParameterUsesCheckBoxValues(plugin_parameter))
        {
            editor_type = PropertyEditors.CheckBoxPropertyEditor;
        }

        // ParentId and Category are empty strings, the setting is always enabled and visible, and
        // LookupValues becomes an empty list when the parameter has none.
        var result = new IntegrationSetting()
        {
            Id = plugin_parameter.ID,
            DisplayName = plugin_parameter.DisplayName,
            ParentId = string.Empty,
            Category = string.Empty,
            Tooltip = plugin_parameter.Tooltip,
            SettingEditor = editor_type,
            TextBoxValidation = text_validation,
            BrowseButtonType = button_type,
            Value = plugin_parameter.Value,
            DefaultValue = plugin_parameter.DefaultValue,
            LookupValues = plugin_parameter.LookupValues?.ToList() ?? new List<string>(),
            CheckedValue = "CheckBox:Checked",
            UncheckedValue = "CheckBox:Unchecked",
            Enabled = true,
            Visible = true,
            Locked = show_button_edit_mode,
        };

        return result;
    }

    /// <summary>
    /// Writes each setting's Value into the parameter with the same ID. The in modifier only stops
    /// the array reference being replaced; the elements of the array passed in are still written.
    /// </summary>
    internal static void CopyValuesToParameters(IIntegrationSettings integration_settings, in UserConfigurableParameter[] plugin_parameters)
    {
        // A null array gives s_count 0 and nothing happens; with a non-null array,
        // integration_settings must not be null.
        for (int s = 0, s_count = plugin_parameters?.Length ?? 0; s < s_count; s++)
        {
            string id = plugin_parameters[s].ID;
            // Parameters with no matching setting keep their existing Value, so a partial settings
            // collection changes only the IDs it contains.
            if (integration_settings.Contains(id))
            {
                plugin_parameters[s].Value = integration_settings[id].Value;
            }
        }
    }

    #endregion
}
