/*
 * Connects the host to plugin integrations. It builds parameter arrays from stored settings and
 * runs plugin operations: custom parameter editing, document upload, output, import, KFI field
 * browsing and value validation. Each operation follows the same order: AttachContext, Connect,
 * the interface call, Disconnect, then DetachContext, with the last steps kept in finally blocks
 * where shown. The attached PluginContext is the shared channel for plugin messages, which
 * GetUserErrorMessages turns into user text. The operation methods catch exceptions, log them and
 * report failure through status values, out strings or error lists rather than throwing.
 */
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Integrations.Plugins;
using PriraTor.Interfaces;
using PriraTor.IO;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;
using ParameterType = PriraTor.Interfaces.ParameterType;
using UploadTargetField = PriraTor.Interfaces.UploadTargetField;
using UserConfigurableParameter = PriraTor.Interfaces.UserConfigurableParameter;

namespace PriraTor.Core.Integrations.Plugins;

/// <summary>
/// Holds no static state beyond the two constants; everything an operation touches comes in through
/// its Plugin, PluginContext and parameter arguments.
/// </summary>
public static class PluginsUtil
{
    /// <summary>
    /// A lookup value that marks a LookupList parameter as a checkbox.
    /// PluginParameterUsesCheckBoxValues matches it ignoring case.
    /// </summary>
    public const string CHECKED_VALUE = "CheckBox:Checked";
    public const string UNCHECKED_VALUE = "CheckBox:Unchecked";

    public static bool PluginPropertyIsEncrypted(this UserConfigurableParameter plugin_property)
    {
        // The result is passed as the encryption flag to ConfigHelper.GetSettingValue when
        // parameters are filled from settings.
        return (plugin_property.ParameterType == ParameterType.Encrypted);
    }

    public static bool PluginPropertyIsPath(this UserConfigurableParameter plugin_property)
    {
        // Both the open and the save path types count as paths; the result becomes the path flag
        // passed to ConfigHelper.GetSettingValue.
        return (
            plugin_property.ParameterType == ParameterType.PathOpen ||
            plugin_property.ParameterType == ParameterType.PathSave);
    }

    public static bool PluginPropertyIsCustom(UserConfigurableParameter plugin_property)
    {
        // BrowsePluginCustomParameter opens the plugin's own editor only for parameters where this
        // returns true.
        return (
            plugin_property.ParameterType == ParameterType.Custom ||
            plugin_property.ParameterType == ParameterType.CustomLabel);
    }

    public static bool PluginParameterUsesCheckBoxValues(UserConfigurableParameter plugin_parameter)
    {
        // Only LookupList parameters qualify, and only the presence of CHECKED_VALUE decides;
        // UNCHECKED_VALUE is not checked. Any other parameter type gives false, whatever its
        // values hold.
        if (plugin_parameter.ParameterType == ParameterType.LookupList)
        {
            return plugin_parameter.LookupValues.Any(v => string.Equals(v, CHECKED_VALUE, StringComparison.InvariantCultureIgnoreCase));
        }
        return false;
    }

    /// <summary>
    /// Null comes back only when the source is null; the failure path returns an empty array
    /// instead.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source_parameters))]
    private static UserConfigurableParameter[] CloneAndFillParameters(UserConfigurableParameter[]? source_parameters, IDictionary<string, string> properties, ILogger logger)
    {
        if (source_parameters == null)
        {
            return null;
        }
        try
        {
            // The Value writes below go through this new array, which has the source's length and
            // order.
            var cloned_parameters = source_parameters.ToArray();

            for (int index = 0; index < cloned_parameters.Length; index++)
            {
                // Each Value is looked up by the parameter's ID in properties, with DefaultValue
                // (or an empty string) as the fallback. A null result becomes an empty string, so
                // every parameter filled here has a non-null Value.
                cloned_parameters[index].Value = ConfigHelper.GetSettingValue(
                    properties,
                    cloned_parameters[index].ID,
                    cloned_parameters[index].DefaultValue ?? string.Empty,
                    PluginPropertyIsEncrypted(cloned_parameters[index]),
                    PluginPropertyIsPath(cloned_parameters[index]),
                    logger) ?? string.Empty;
            }
            return cloned_parameters;
        }
        catch (Exception ex)
        {
            // An exception while filling any parameter drops the whole result.
            logger.LogError("{ex}", ex);
        }
        // Only the error path reaches here, so callers get zero parameters rather than a partly
        // filled array.
        return [];
    }

    [return: NotNullIfNotNull(nameof(source_parameters))]
    public static UserConfigurableParameter[] CloneParametersWithDefaultValues(this UserConfigurableParameter[]? source_parameters)
    {
        if (source_parameters == null)
        {
            return null;
        }

        var cloned_parameters = source_parameters.ToArray();

        // set value to default value
        for (int index = 0; index < cloned_parameters.Length; index++)
        {
            // Stored settings are not consulted; each Value is reset to its DefaultValue, or an
            // empty string when that is null.
            cloned_parameters[index].Value = cloned_parameters[index].DefaultValue ?? string.Empty;
        }

        return cloned_parameters;
    }

    /// <summary>
    /// These Get… overloads pick one parameter array from the plugin's interface and fill it
    /// through CloneAndFillParameters. Some overloads read a caller-supplied property dictionary,
    /// others a job's or settings store's Properties.
    /// </summary>
    public static UserConfigurableParameter[] GetPluginJobImportParameters(InvariantCaseInsensitiveDictionary<string> plugin_properties, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.ImportInterface.ImportParameters, plugin_properties, logger);
    }

    /// <summary>
    /// Same import parameters, but the values come from the job's saved PluginSettings.Properties.
    /// </summary>
    public static UserConfigurableParameter[] GetPluginJobImportParameters(JobConfiguration current_job, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.ImportInterface.ImportParameters, current_job.PluginSettings.Properties, logger);
    }

    public static UserConfigurableParameter[] GetPluginJobOutputParameters(InvariantCaseInsensitiveDictionary<string> plugin_properties, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.OutputInterface.OutputParameters, plugin_properties, logger);
    }

    public static UserConfigurableParameter[] GetPluginJobOutputParameters(JobConfiguration current_job, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.OutputInterface.OutputParameters, current_job.PluginSettings.Properties, logger);
    }

    public static UserConfigurableParameter[] GetPluginKFIFieldBrowseParameters(InvariantCaseInsensitiveDictionary<string> plugin_properties, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.KfiInterface.FieldBrowseParameters, plugin_properties, logger);
    }

    public static UserConfigurableParameter[] GetPluginFieldValidationParameters(InvariantCaseInsensitiveDictionary<string> plugin_properties, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.ValidationInterface.CustomParameters, plugin_properties, logger);
    }

    /// <summary>
    /// Connection parameters come from a settings store. OutputToPlugin and ImportFromPlugin pass
    /// in the store produced by ConnectionSettingsContainerLoader.
    /// </summary>
    public static UserConfigurableParameter[] GetPluginConnectionParameters(PriraTor.Configuration.Models.PluginSettings settings_store, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.ConnectionInterface.ConnectionParameters, settings_store.Properties, logger);
    }

    public static UserConfigurableParameter[] GetPluginUploadParameters(InvariantCaseInsensitiveDictionary<string> plugin_properties, Plugin current_plugin, ILogger logger)
    {
        return CloneAndFillParameters(current_plugin.UploadInterface.UploadParameters, plugin_properties, logger);
    }

    /// <summary>
    /// Returns the index of the first parameter whose ID matches, ignoring case with invariant
    /// culture, or -1 when there is no match or the array is null.
    /// </summary>
    public static int PluginParameterIDIndex(string parameter_id, UserConfigurableParameter[]? common_parameters, ILogger logger)
    {
        try
        {
            if (common_parameters != null)
            {
                for (int index = 0; index < common_parameters.Length; index++)
                {
                    // A null parameter_id throws here; the catch logs it and the method returns
                    // -1.
                    if (parameter_id.Equals(common_parameters[index].ID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return index;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        return -1; // no custom parameter
    }

    public static bool GetPluginParameterByID(string parameter_id, UserConfigurableParameter[]? common_parameters, ILogger logger, out UserConfigurableParameter parameter_out)
    {
        int idx = PluginParameterIDIndex(parameter_id, common_parameters, logger);
        if (idx > -1)
        {
            // The index is non-negative only after a non-null array was searched, which is what
            // the null-forgiving operator relies on.
            parameter_out = common_parameters![idx];
            return true;
        }
        // On a miss, parameter_out holds only a default value, so callers must test the return
        // value before using it.
        parameter_out = default;
        return false;
    }

    /// <summary>
    /// Lets a plugin edit one Custom or CustomLabel parameter through its own editor. It returns
    /// the outcome through current_value, which is updated only when the plugin reports a change,
    /// and cancel_change, which is set on cancel or failure. Other parameter types, and unknown
    /// IDs, leave both untouched.
    /// </summary>
    public static void BrowsePluginCustomParameter(
        PluginContext plugin_context,
        string parameter_id, PluginInterfaces interface_type,
        UserConfigurableParameter[] connection_parameters,
        UserConfigurableParameter[] common_parameters,
        Plugin current_plugin,
        ref string current_value, ref bool cancel_change,
        ILogger logger)
    {
        try
        {
            // The plugin edits this working copy by ref; it is copied into current_value only when
            // the editor returns 1.
            var old_value = current_value;
            // For the Connection interface the parameter being edited is one of the connection
            // parameters, so that array becomes the one searched and edited.
            if (interface_type == PluginInterfaces.Connection)
            {
                // parameters to connect to plugin resource
                common_parameters = connection_parameters;
            }
            // All three checks must pass: the array is non-null, the ID is found, and the
            // parameter is a custom type. Anything else returns without touching the outputs.
            if ((common_parameters != null) && GetPluginParameterByID(parameter_id, common_parameters, logger, out var param_out) && PluginPropertyIsCustom(param_out))
            {
                // The context is attached before any Connect or edit call and detached in the
                // finally below, even if the editor throws.
                current_plugin.AttachContext(plugin_context);
                try
                {
                    var connection_ok = true;
                    var display_result = 0;
                    // Runs one pass, and a second only if the first returned 2. For example, the
                    // first edit returns 2, so tries becomes 1; the condition holds, and the
                    // second pass reconnects and edits again. If that pass also returns 2, the
                    // loop ends with connection_ok false.
                    for (int tries = 0; (tries == 0) || ((tries <= 1) && (display_result == 2)); tries++)
                    {
                        // The first pass connects only when the parameter requires a connection. A
                        // retry after result 2 always reconnects.
                        if (param_out.ChangeRequiresConnection || (display_result == 2))
                        {
                            connection_ok = current_plugin.ConnectionInterface.Connect(ref connection_parameters);
                        }
                        if (connection_ok)
                        {
                            switch (interface_type)
                            {
                                case PluginInterfaces.Connection:
                                    display_result = current_plugin.ConnectionInterface.EditCustomParameter(parameter_id, ref common_parameters, ref old_value);
                                    break;
                                case PluginInterfaces.Import:
                                    display_result = current_plugin.ImportInterface.EditCustomParameter(parameter_id, ref common_parameters, ref old_value);
                                    break;
                                case PluginInterfaces.Output:
                                    display_result = current_plugin.OutputInterface.EditCustomParameter(parameter_id, ref common_parameters, ref old_value);
                                    break;
                                case PluginInterfaces.KFI:
                                    display_result = current_plugin.KfiInterface.EditCustomParameter(parameter_id, ref common_parameters, ref old_value);
                                    break;
                                case PluginInterfaces.Validation:
                                    display_result = current_plugin.ValidationInterface.EditCustomParameter(parameter_id, ref common_parameters, ref old_value);
                                    break;
                                case PluginInterfaces.Upload:
                                    display_result = current_plugin.UploadInterface.EditCustomParameter(parameter_id, ref common_parameters, ref old_value);
                                    break;
                            }
                            // Only 0 (no change) and 1 (changed) count as success. A result of 2
                            // triggers the retry above, and on the last pass it ends as a failure.
                            connection_ok = ((display_result == 0) || (display_result == 1));
                        }
                        // Disconnect runs at the end of every pass, including passes where Connect
                        // was not called.
                        current_plugin.ConnectionInterface.Disconnect(false);
                    }
                    if (connection_ok)
                    {
                        // Result 0 sets cancel_change. Result 1 copies the edited value out.
                        switch (display_result)
                        {
                            case 0: // cancel (no change)
                                cancel_change = true;
                                break;
                            case 1: // changed
                                current_value = old_value;
                                break;
                        }
                    }
                    else
                    {
                        // A failed connection or an unsuccessful edit result both cancel the
                        // change and show the plugin's messages in a modal error box.
                        cancel_change = true;
                        DisplayUserErrorMessages(plugin_context, $"Failed to browse {current_plugin.DisplayName} {param_out.DisplayName}");
                    }
                }
                finally
                {
                    current_plugin.DetachContext();
                }
            }
        }
        catch (Exception ex)
        {
            // An exception is only logged; current_value and cancel_change keep whatever they held
            // when it was thrown.
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Uploads one document through the plugin's upload interface. It returns true on success, with
    /// document_references holding any reference the plugin reported. On failure it returns false,
    /// with error_message taken from the plugin's context messages or from the exception.
    /// </summary>
    public static bool UploadDocument(
        Plugin plugin, PluginContext plugin_context,
        string document_path, string index_file_path,
        UserConfigurableParameter[] connection_parameters,
        UserConfigurableParameter[] upload_parameters,
        UploadTargetField[]? builtin_upload_fields, IList<UploadTargetField>? custom_upload_fields,
        ItemProgress progress, PlaceholderReplacer? placeholder_replacer,
        out IIntegrationDocumentReferences document_references,
        out string error_message,
        ILogger logger
        )
    {
        error_message = string.Empty;
        try
        {
            // The placeholder replacer is set on the result of Clone, and that clone is what gets
            // attached and later read for error messages.
            plugin_context = plugin_context.Clone();
            plugin_context.PlaceholderReplacer = placeholder_replacer;
            plugin.AttachContext(plugin_context);
            try
            {
                logger.LogDebug("Connecting to plugin");
                if (plugin.ConnectionInterface.Connect(ref connection_parameters))
                {
                    logger.LogDebug("Connection successful");
                    try
                    {
                        // A null built-in field array is treated as empty, so the upload always
                        // receives a non-null field array.
                        UploadTargetField[] all_upload_fields = builtin_upload_fields ?? [];
                        if ((custom_upload_fields != null) && (custom_upload_fields.Any()))
                        {
                            // does integration support specifying arbitrary target field names?
                            if (plugin.UploadInterface.AllowArbitraryFieldNameEntry(ref upload_parameters))
                            {
                                string[] field_types = [];
                                plugin.UploadInterface.GetUploadFieldTypes(ref field_types);
                                logger.LogDebug("Appending custom upload fields");
                                all_upload_fields = all_upload_fields.Concat(custom_upload_fields).ToArray();
                            }
                        }
                        var upload_result = plugin.UploadInterface.UploadDocument(document_path, index_file_path, all_upload_fields, upload_parameters);
                        if (upload_result.Success)
                        {
                            // The reference set is named after the plugin's display name and is
                            // only populated when the plugin returned a DocumentReference. A
                            // successful upload without one still returns true, with an empty set.
                            document_references = new IntegrationDocumentReferences(plugin.DisplayName);
                            if (upload_result.DocumentReference != null)
                            {
                                AppendDocumentReferences(upload_result.DocumentReference, document_references);
                                var document_reference_logger = new IntegrationDocumentReferencesLogger(logger);
                                document_reference_logger.Log(document_references);
                            }
                            // Returning here still runs both finally blocks, in order: Disconnect
                            // first, then DetachContext.
                            return true;
                        }
                        else
                        {
                            // Plugin messages are joined with a space for a single-line error and
                            // log entry.
                            error_message = plugin_context.GetFormattedMessage(" ");
                            logger.LogWarning($"Plugin upload document failed - {error_message}");
                        }
                    }
                    finally
                    {
                        logger.LogDebug("Disconnecting plugin");
                        plugin.ConnectionInterface.Disconnect(false);
                    }
                }
                else
                {
                    error_message = plugin_context.GetFormattedMessage(" ");
                    logger.LogWarning($"Plugin connection failed - {error_message}");
                }
            }
            finally
            {
                plugin.DetachContext();
            }
        }
        catch (Exception ex)
        {
            error_message = $"Plugin upload document error - {ex.Message}";
            logger.LogError("{ex}", ex);
        }
        // Every failure path ends here; the out parameter gets an empty-named reference set, so it
        // is always assigned.
        document_references = new IntegrationDocumentReferences(string.Empty);
        return false; // failed
    }

    private static void AppendDocumentReferences(DocumentReference document_reference, IIntegrationDocumentReferences document_references)
    {
        // Adds a single entry named DOCID of type DocumentId. Each null field of the plugin's
        // reference becomes an empty string.
        document_references.Add(new IntegrationDocumentReference
        {
            Name = "DOCID",
            ReferenceType = IntegrationDocumentReferenceTypes.DocumentId,
            InternalValue = document_reference.DocumentId ?? string.Empty,
            BarcodeValue = document_reference.BarcodeValue ?? string.Empty,
            UserDisplayName = document_reference.UserDisplayName ?? string.Empty, // provided by external service
            UserDisplayValue = document_reference.UserDisplayValue ?? string.Empty, // provided by external service
        });
    }

    /// <summary>
    /// Builds user-facing error text from the context's messages, joined by newlines, and clears
    /// them by default so later calls do not repeat them. It falls back to alternative_message when
    /// there is no context or the text is blank.
    /// </summary>
    public static string GetUserErrorMessages(PluginContext? plugin_context, string alternative_message, bool clear_messages = true)
    {
        var message = string.Empty;
        if (plugin_context != null)
        {
            message = plugin_context.GetFormattedMessage(System.Environment.NewLine, clear_messages);
        }
        // Whitespace-only plugin text counts as no message, so the fallback is used.
        if (string.IsNullOrWhiteSpace(message))
        {
            message = alternative_message;
        }
        return message;
    }

    public static void DisplayUserErrorMessages(PluginContext? plugin_context, string error_title, bool clear_messages = true)
    {
        var message = GetUserErrorMessages(plugin_context, error_title, clear_messages);
        // error_title serves both as the fallback message body and as the caption of the modal
        // dialog, which blocks until the user closes it.
        MessageBox.Show(message, error_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Resolves a plugin by ID and makes sure it is loaded. An empty ID returns false without
    /// logging, and an unknown ID logs an error.
    /// </summary>
    public static bool LoadCurrentPlugin(IPluginsManager plugins_manager, string plugin_id, [NotNullWhen(true)] out Plugin plugin, ILogger logger)
    {
        plugin = null;

        if ((string.IsNullOrEmpty(plugin_id)))
        {
            return false;
        }

        if (plugins_manager.ContainsId(plugin_id))
        {
            plugin = plugins_manager.ItemById(plugin_id);
        }
        if (plugin == null)
        {
            logger.LogError($"Plugin not found: {plugin_id}");
            return false;
        }

        // Loads the plugin only if it is not already loaded. When Load fails, the out plugin is
        // non-null but the method returns false, matching the NotNullWhen(true) contract.
        return (plugin.IsLoaded || (plugin.Load()));
    }

    /// <summary>
    /// Sends a document to the plugin's output interface and maps the plugin's status to a
    /// PluginActionResult. Any output reference is added to document_references. Error is returned
    /// together with user_error_message for settings, connection, plugin or exception failures.
    /// </summary>
    public static PluginActionResult OutputToPlugin(Plugin plugin, PluginContext plugin_context,
        string document_path,
        AppContext app_context,
        JobConfiguration job, IIntegrationDocumentReferences? previous_document_references,
        IIntegrationDocumentReferences document_references,
        out string user_error_message,
        ILogger logger)
    {
        user_error_message = string.Empty;
        try
        {
            // The caller's context is attached as is, not cloned, so any messages the plugin
            // leaves in it stay visible to the caller.
            plugin.EnsureLoaded();
            plugin.AttachContext(plugin_context);
            try
            {

                var connection_settings_loader = new ConnectionSettingsContainerLoader(app_context, logger);
                // Connection settings are resolved from the job's connection profile reference,
                // integration type and plugin settings, using the context's placeholder replacer.
                // A load failure returns Error before any connection is made, and the finally
                // still detaches.
                var(load_ok, plugin_settings, load_error_message) = connection_settings_loader.Load(
                    job.OutputConnectionProfileReference,
                    job.IntegrationType,
                    job.PluginSettings,
                    plugin_context.PlaceholderReplacer);
                if (!load_ok)
                {
                    user_error_message = load_error_message ?? string.Empty;
                    return PluginActionResult.Error;
                }
                var connection_parameters = GetPluginConnectionParameters(plugin_settings, plugin, logger);
                logger.LogDebug("Connecting to plugin");
                if (plugin.ConnectionInterface.Connect(ref connection_parameters))
                {
                    logger.LogDebug("Connection successful");
                    try
                    {
                        // Null when there are no previous references; the plugin receives it along
                        // with the document path and output parameters.
                        var previous_document_id = previous_document_references?.DocumentId;
                        var output_parameters = GetPluginJobOutputParameters(job, plugin, logger);
                        logger.LogDebug($"Outputting document to plugin '{plugin.DisplayName}', PreviousDocumentReference = '{previous_document_id}'");
                        var output_result = plugin.OutputInterface.OutputDocument(document_path, output_parameters, previous_document_id);
                        // Only UserCancel and UserAccept are treated as non-errors. Every other
                        // status becomes Error, with the context's messages or the fallback text
                        // as the user message.
                        switch (output_result.Status)
                        {
                            case PluginActionStatusCode.UserCancel:
                                logger.LogDebug("User cancelled");
                                return PluginActionResult.UserCancelled;
                            case PluginActionStatusCode.UserAccept:
                                if (output_result.DocumentReference != null)
                                {
                                    AppendDocumentReferences(output_result.DocumentReference, document_references);
                                    var document_reference_logger = new IntegrationDocumentReferencesLogger(logger);
                                    document_reference_logger.Log(document_references);
                                }
                                return PluginActionResult.UserAccepted;
                            default:
                                user_error_message = GetUserErrorMessages(plugin_context, $"Failed to output document '{document_path}' to {plugin.DisplayName}");
                                return PluginActionResult.Error;
                        }
                    }
                    finally
                    {
                        logger.LogDebug("Disconnecting plugin");
                        plugin.ConnectionInterface.Disconnect(false);
                    }
                }
                else
                {
                    // A connection failure takes its message from the context, joined with spaces.
                    // It then falls through to the Error return below.
                    user_error_message = plugin_context.GetFormattedMessage(" ");
                    logger.LogWarning($"Plugin connection failed - {user_error_message}");
                }
            }
            finally
            {
                plugin.DetachContext();
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            user_error_message = $"Plugin output document error - {ex.Message}";
        }
        // Reached after a connection failure or an exception.
        return PluginActionResult.Error;
    }

    /// <summary>
    /// The form the desktop's import passes its results in by ref: as the out form below.
    /// </summary>
    public static int ImportFromPlugin(PluginContext plugin_context, string import_folder, AppContext app_context, JobConfiguration job_settings, PluginsManager plugins_manager, IIntegrationDocumentReferences document_references, ILogger logger, ref string returned_document_path, ref string user_error_message)
        => ImportFromPlugin(plugin_context, import_folder, app_context, job_settings, (IPluginsManager)plugins_manager, document_references, logger, out returned_document_path, out user_error_message);

    /// <summary>
    /// Imports a document through the plugin's import interface and returns the plugin's raw int
    /// status, or -1 for load, settings or connection failures and exceptions. On UserAccept,
    /// returned_document_path holds the imported file and any reference is added to
    /// document_references.
    /// </summary>
    public static int ImportFromPlugin(PluginContext plugin_context, string import_folder, AppContext app_context, JobConfiguration job_settings, IPluginsManager plugins_manager, IIntegrationDocumentReferences document_references, ILogger logger, out string returned_document_path, out string user_error_message)
    {
        returned_document_path = string.Empty;
        user_error_message = string.Empty;
        var plugin_id = job_settings.IntegrationType;
        // Stays -1 unless the plugin's ImportDocument call returns a status.
        var status = -1;
        try
        {
            if (LoadCurrentPlugin(plugins_manager, plugin_id, out var plugin, logger))
            {
                plugin.AttachContext(plugin_context);
                try
                {
                    var connection_settings_loader = new ConnectionSettingsContainerLoader(app_context, logger);
                    // The import loads connection settings through the job's
                    // OutputConnectionProfileReference, with the job's integration type as the
                    // plugin ID.
                    var(load_ok, plugin_settings, load_error_message) = connection_settings_loader.Load(
                        job_settings.OutputConnectionProfileReference,
                        plugin_id,
                        job_settings.PluginSettings,
                        plugin_context.PlaceholderReplacer);
                    if (load_ok == false)
                    {
                        user_error_message = load_error_message;
                        return -1;
                    }
                    var connection_parameters = GetPluginConnectionParameters(plugin_settings, plugin, logger);
                    if (plugin.ConnectionInterface.Connect(ref connection_parameters))
                    {
                        var import_parameters = GetPluginJobImportParameters(job_settings, plugin, logger);
                        var import_result = plugin.ImportInterface.ImportDocument(import_folder, import_parameters, job_settings.FilesToImport, job_settings.FilesToDelete);
                        status = import_result.Status;
                        if (status == (int)PluginActionStatusCode.UserAccept)
                        {
                            returned_document_path = import_result.ReturnedDocumentPath;
                            // The returned path is passed to ClearAttributes before it reaches the
                            // caller.
                            returned_document_path.ClearAttributes(logger);
                            if (import_result.DocumentReference != null)
                            {
                                AppendDocumentReferences(import_result.DocumentReference, document_references);
                                var document_reference_logger = new IntegrationDocumentReferencesLogger(logger);
                                document_reference_logger.Log(document_references);
                            }
                        }
                        else
                        {
                            returned_document_path = string.Empty;

                            // Only negative statuses produce a user error message. A non-negative
                            // status other than UserAccept returns with an empty path and an empty
                            // message.
                            if (status < 0)
                            {
                                user_error_message = GetUserErrorMessages(plugin_context, $"Failed to import document from {plugin.DisplayName}");
                            }
                        }
                        plugin.ConnectionInterface.Disconnect(false);
                    }
                    else
                    {
                        user_error_message = GetUserErrorMessages(plugin_context, $"Failed to import document from {plugin.DisplayName}");
                    }
                }
                finally
                {
                    plugin.DetachContext();
                }
            }
            else
            {
                // The plugin could not be found or loaded; status stays -1.
                user_error_message = $"Import document from {plugin_id} failed - unable to load integration";
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            user_error_message = $"Import document from {plugin_id} exception - {ex.Message}";
            // Reset because an exception after ImportDocument could otherwise leave the plugin's
            // own status in place.
            status = -1;
        }
        return status;
    }

    /// <summary>
    /// Opens the plugin's KFI field browser and returns the chosen values through values_out and
    /// hidden_values_out. UserCancel and UserAccept map directly to results. DisplayAgain gets one
    /// more connect-and-browse pass.
    /// </summary>
    public static PluginActionResult BrowsePluginKfiField(Plugin plugin, UserConfigurableParameter[] connection_parameters, UserConfigurableParameter[] field_parameters, PluginContext plugin_context, ILogger logger, ref string[] values_out, ref string[] hidden_values_out, out string user_error_message)
    {
        user_error_message = string.Empty;
        try
        {
            // For example, the first pass gets DisplayAgain, so display_result is 1 and tries
            // becomes 1, which allows a second pass. A second DisplayAgain ends the loop at tries
            // 2 and falls through to the "Connection failed" error.
            for (int tries = 0, display_result = 0; tries == 0 || ((display_result == 1) && (tries <= 1)); tries++)
            {
                // The original context is attached for Connect. A clone is then attached for the
                // browse call itself.
                plugin.AttachContext(plugin_context);
                if (plugin.ConnectionInterface.Connect(ref connection_parameters))
                {
                    display_result = 0;
                    try
                    {
                        var new_plugin_context = plugin_context.Clone();
                        plugin.AttachContext(new_plugin_context);
                        var show_result = plugin.KfiInterface.BrowseField(ref field_parameters, ref values_out, ref hidden_values_out);
                        switch (show_result)
                        {
                            case PluginActionStatusCode.UserCancel:
                                return PluginActionResult.UserCancelled;
                            case PluginActionStatusCode.UserAccept:
                                return PluginActionResult.UserAccepted;
                            case PluginActionStatusCode.DisplayAgain:
                                display_result = 1;
                                break;
                            default:
                                user_error_message = GetUserErrorMessages(plugin_context, "Browse Plugin Failed");
                                return PluginActionResult.Error;
                        }
                    }
                    finally
                    {
                        // Every pass that connected detaches and disconnects before a return or a
                        // retry.
                        plugin.DetachContext();
                        plugin.ConnectionInterface.Disconnect(false);
                    }
                }
            }
            // Reached when Connect fails or DisplayAgain is returned on both passes; the context's
            // messages, if any, replace the fallback text.
            user_error_message = GetUserErrorMessages(plugin_context, "Connection failed");
            return PluginActionResult.Error;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            user_error_message = $"BrowsePluginKfiField() - {ex.Message}";
            return PluginActionResult.Error;
        }
    }

    /// <summary>
    /// Asks the plugin's validation interface to check one value. values_are_valid and
    /// validation_errors carry the verdict; the return value only tells whether the plugin
    /// answered, was cancelled or failed. Errors are appended, so the caller's list is never
    /// cleared here.
    /// </summary>
    public static PluginActionResult ValidateValues(Plugin plugin, UserConfigurableParameter[] connection_parameters, UserConfigurableParameter[] validation_parameters, IEnumerable<string> values_to_validate, PluginContext plugin_context, out bool values_are_valid, IList<string> validation_errors, ILogger logger)
    {
        values_are_valid = false;
        try
        {
            // Only the first two items are used: the value to validate and a format parameter. For
            // example, ["12/31", "MM/dd"] sends "12/31" with format "MM/dd", while a single-item
            // list sends an empty format.
            string[] validate = [values_to_validate.ElementAtOrDefault(0) ?? string.Empty];
            string[] format_param = [values_to_validate.ElementAtOrDefault(1) ?? string.Empty];
            for (int tries = 0, display_result = 0; tries == 0 || ((display_result == 1) && (tries <= 1)); tries++)
            {
                plugin.AttachContext(plugin_context);
                if (plugin.ConnectionInterface.Connect(ref connection_parameters))
                {
                    display_result = 0;
                    try
                    {
                        var new_plugin_context = plugin_context.Clone();
                        plugin.AttachContext(new_plugin_context);
                        var validate_result = plugin.ValidationInterface.ValidateField(validation_parameters, validate, format_param);
                        switch (validate_result.Status)
                        {
                            case PluginActionStatusCode.UserCancel:
                                return PluginActionResult.UserCancelled;
                            case PluginActionStatusCode.UserAccept:
                                // UserAccepted comes back even when the value is invalid, so
                                // callers must check values_are_valid rather than the result
                                // alone.
                                values_are_valid = validate_result.IsValid;
                                if (!values_are_valid)
                                {
                                    // The plugin's own validation message is preferred; without
                                    // one, the context's messages or "Validation failed" are
                                    // added.
                                    if (!string.IsNullOrEmpty(validate_result.ValidationErrorMessage))
                                    {
                                        validation_errors.Add(validate_result.ValidationErrorMessage);
                                    }
                                    else
                                    {
                                        validation_errors.Add(GetUserErrorMessages(plugin_context, "Validation failed"));
                                    }
                                }
                                return PluginActionResult.UserAccepted;
                            case PluginActionStatusCode.DisplayAgain:
                                display_result = 1;
                                break;
                            default:
                                // Any status other than cancel, accept or display-again adds the
                                // context's messages, or "Validation error", and returns Error.
                                validation_errors.Add(GetUserErrorMessages(plugin_context, "Validation error"));
                                return PluginActionResult.Error;
                        }
                    }
                    finally
                    {
                        plugin.DetachContext();
                        plugin.ConnectionInterface.Disconnect(false);
                    }
                }
            }
            // Connect failed on every pass, or DisplayAgain was returned twice.
            validation_errors.Add(GetUserErrorMessages(plugin_context, "Connection failed"));
            return PluginActionResult.Error;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            // The exception text becomes the validation error, so the caller's list is not left
            // empty on failure.
            validation_errors.Add(ex.Message);
            return PluginActionResult.Error;
        }
    }

    public static bool FieldReturnsHiddenData(Plugin plugin, UserConfigurableParameter[] field_parameters, ILogger logger)
    {
        try
        {
            // Only a plugin result of 1 means the field returns hidden data. Any other value, or
            // an exception, gives false.
            return plugin.KfiInterface.FieldReturnsHiddenData(ref field_parameters) == 1;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        return false;
    }

    public static bool FieldUsesPluginList(Plugin plugin, UserConfigurableParameter[] field_parameters, ILogger logger)
    {
        try
        {
            // A result of 0 from FieldUsesOwnDialog means the plugin supplies list values instead
            // of its own dialog. Any other value, or an exception, gives false.
            return plugin.KfiInterface.FieldUsesOwnDialog(ref field_parameters) == 0; // field plugin will return list values
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        return false;
    }
}
