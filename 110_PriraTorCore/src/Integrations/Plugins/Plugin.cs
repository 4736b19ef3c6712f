// A plug-in loaded in this process from its catalogued assembly, with the handler faces Core's plug-in code calls
// (PluginsUtil, PluginWrapper, IntegrationUtils); written from those callers, after the plug-in host's own
// Plugin (116) for the load/attach/detach cycle and the host's services for the result shapes (the 132 contracts):
// import, output and upload answer with a status (PluginActionStatusCode) and the reference of the document the
// plug-in handled, read through RecentDocumentProperty.
using Microsoft.Extensions.Logging;
using PriraTor.Core;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Interfaces;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using IStatusProvider = PriraTor.Interfaces.IStatusProvider;
using PluginManifest = PriraTor.Integrations.Models.PluginManifest;
using UploadTargetField = PriraTor.Interfaces.UploadTargetField;
using UserConfigurableParameter = PriraTor.Interfaces.UserConfigurableParameter;

#nullable enable

namespace PriraTor.Integrations.Plugins;

/// <summary>
/// The status codes a plug-in answers with.
/// </summary>
public static class PluginActionStatusCode
{
    /// <summary>
    /// Only UserAccept is tested in this file: import and output read back the document reference
    /// only when the plug-in answers 1, and validation counts only 1 as accepted.
    /// </summary>
    public const int UserCancel = 0;
    public const int UserAccept = 1;
    public const int DisplayAgain = 2;
}

/// <summary>
/// The yes/no/cancel answer some plug-in calls give as an int (1 yes, 0 no, -1 cancelled).
/// </summary>
public enum TriState
{
    /// <summary>
    /// The values match the plug-in's int answers, so such an answer can be cast directly to this
    /// enum.
    /// </summary>
    Cancel = -1,
    False = 0,
    True = 1,
}

public sealed class Plugin : IDisposable
{
    /// <summary>
    /// The ids passed to the plug-in's RecentDocumentProperty to read the parts of the reference of
    /// the document it last handled.
    /// </summary>
    private const int USER_DISPLAY_VALUE = 1;
    private const int USER_DISPLAY_NAME = 2;
    private const int DOCUMENT_ID = 3;
    private const int BARCODE_VALUE = 4;

    private readonly ILogger _logger;
    private readonly IDocumentCombinerFactory _documentCombinerFactory;
    /// <summary>
    /// The settings and logging proxies are handed to the plug-in once at Initialise and stay for
    /// its whole life; attaching or detaching a context only swaps their targets.
    /// </summary>
    private readonly SettingsProxy _settingsProxy = new();
    private readonly LoggingProxy _loggingProxy = new();
    /// <summary>
    /// Logs under the plug-in's id; the logging proxy falls back to it whenever no context is
    /// attached.
    /// </summary>
    private readonly PluginLogger _defaultLogging;
    private readonly string _typeName;
    /// <summary>
    /// Both are null until the first Load and again after Dispose, and are not recreated after a
    /// failed Initialise.
    /// </summary>
    private PluginAssembly? _pluginAssembly;
    private IConnection? _instance;
    private bool _isDisposed;

    /// <summary>
    /// The support flags come from the manifest and the licence flags from the caller, so neither
    /// needs the assembly loaded. Nothing is loaded here.
    /// </summary>
    public Plugin(string assembly_path, PluginManifest manifest, bool created_by_oi,
                  bool licensed_for_output, bool licensed_for_kfi, bool licensed_for_upload,
                  IDocumentCombinerFactory document_combiner_factory, ILogger logger)
    {
        _logger = logger;
        _documentCombinerFactory = document_combiner_factory;
        AssemblyPath = assembly_path;
        Id = manifest.Plugin.Id;
        DisplayName = manifest.Plugin.DisplayName;
        _typeName = manifest.Plugin.TypeName;
        Version = manifest.AssemblyVersion;
        CreatedByOI = created_by_oi;
        SupportsJobImport = manifest.Plugin.SupportsJobImport;
        SupportsJobOutput = manifest.Plugin.SupportsJobOutput;
        SupportsKfiBrowse = manifest.Plugin.SupportsKfiBrowse;
        SupportsUpload = manifest.Plugin.SupportsUpload;
        LicensedForOutput = licensed_for_output;
        LicensedForKfi = licensed_for_kfi;
        LicensedForUpload = licensed_for_upload;
        _defaultLogging = new PluginLogger(Id, logger);
        // Points the logging proxy at the default logger; without this call its target would stay
        // null and the plug-in's first log call would throw.
        DetachContext();
    }

    public string Id { get; }
    public string DisplayName { get; }
    public string AssemblyPath { get; }
    public string Version { get; }
    public string? DocumentationPath { get; init; }

    /// <summary>True for the plug-ins that ship with the application (its internal plug-ins folder).</summary>
    public bool CreatedByOI { get; }

    public bool SupportsJobImport { get; }
    public bool SupportsJobOutput { get; }
    public bool SupportsKfiBrowse { get; }
    public bool SupportsUpload { get; }
    public bool LicensedForOutput { get; }
    public bool LicensedForKfi { get; }
    public bool LicensedForUpload { get; }

    /// <summary>
    /// Licensed when any single feature is (as a connector is, ConnectorLicenseQuery): the licence flags it was
    /// made with decide it.
    /// </summary>
    public bool IsLicensed => LicensedForOutput || LicensedForKfi || LicensedForUpload;

    /// <summary>
    /// Becomes true only after Initialise succeeds and every face is built, and false again after
    /// Dispose.
    /// </summary>
    public bool IsLoaded { get; private set; }

    /// <summary>The context the plug-in's settings and logging currently go to, if any.</summary>
    private PluginContext? AttachedContext { get; set; }

    /// <summary>
    /// These are null until Load succeeds, so callers must run Load or EnsureLoaded before touching
    /// any face.
    /// </summary>
    public ConnectionFace ConnectionInterface { get; private set; } = null!;
    public ImportFace ImportInterface { get; private set; } = null!;
    public OutputFace OutputInterface { get; private set; } = null!;
    public KfiFace KfiInterface { get; private set; } = null!;
    public UploadFace UploadInterface { get; private set; } = null!;
    public ValidationFace ValidationInterface { get; private set; } = null!;

    /// <summary>
    /// Creates and initialises the plug-in the first time; a failure is logged and leaves it unloaded.
    /// </summary>
    public bool Load()
    {
        // After Dispose, Load throws instead of reloading, because the instance and assembly have
        // already been released.
        ObjectDisposedException.ThrowIf(_isDisposed, this);
        // Makes Load idempotent: a second call returns at once and does not initialise the plug-in
        // twice.
        if (IsLoaded)
        {
            return true;
        }

        try
        {
            // The instance survives a failed Initialise, so a retry reuses it and only repeats the
            // Initialise call without loading the assembly again.
            if (_instance == null)
            {
                _pluginAssembly = PluginAssembly.LoadFromFile(AssemblyPath, _logger);
                _instance = _pluginAssembly.CreateInstance(_typeName);
            }

            // Copied into locals because the plug-in takes them by ref; the values it may write
            // back are ignored, and the proxies stay the channel.
            ISystemSettings settings = _settingsProxy;
            ILogging logging = _loggingProxy;
            // A false answer is a warning, not an exception, and leaves IsLoaded false so the next
            // Load tries Initialise again.
            if (!_instance.Initialise(ref settings, ref logging))
            {
                _logger.LogWarning("Plugin '{Id}' failed to initialise", Id);
                return false;
            }

            // Each face wraps the handler the instance exposes now; KfiFace and ValidationFace
            // share the same KFI handler.
            ConnectionInterface = new ConnectionFace(this, _instance);
            ImportInterface = new ImportFace(this, _instance.ImportHandler);
            OutputInterface = new OutputFace(this, _instance.OutputHandler);
            KfiInterface = new KfiFace(_instance.KFIHandler);
            UploadInterface = new UploadFace(this, _instance.UploadHandler);
            ValidationInterface = new ValidationFace(this, _instance.KFIHandler);
            IsLoaded = true;
        }
        catch (Exception ex)
        {
            // Any throw, from loading the assembly, creating the type or initialising, ends as
            // false rather than leaving the exception with the caller.
            _logger.LogError("{ex}", ex);
        }

        return IsLoaded;
    }

    /// <summary>
    /// Loads the plug-in, throwing when it cannot be loaded.
    /// </summary>
    public void EnsureLoaded()
    {
        // Turns the boolean Load into an exception for callers that cannot continue without the
        // plug-in; the cause has already been logged by Load.
        if (!Load())
        {
            throw new InvalidOperationException($"Plugin '{DisplayName}' could not be loaded");
        }
    }

    /// <summary>
    /// Routes the plug-in's settings and logging to the context: its settings resolve through the
    /// context, and the user error messages it logs are kept on the context.
    /// </summary>
    public void AttachContext(PluginContext context)
    {
        // Validation mode and its message are read through this reference, so ValidationFace only
        // sees the context that is attached when it is called.
        AttachedContext = context;
        // Created only when missing, so the cache logger below and the context share one list.
        // Messages the plug-in logs then appear directly on the context.
        context.UserErrorMessages ??= [];
        // Each attach builds new settings over a fresh document combiner and the context's current
        // user query, so settings from a previous context are never reused.
        _settingsProxy.Target = new PluginSettings(_documentCombinerFactory.Create(), context.CurrentUserQuery, context, _logger);
        _loggingProxy.Target = new PluginLoggerWithUserErrorMessageCache(_defaultLogging) { UserErrorMessages = context.UserErrorMessages };
    }

    /// <summary>
    /// Back to the plug-in's own logger; settings are not available without a context.
    /// </summary>
    public void DetachContext()
    {
        AttachedContext = null;
        // Any plug-in settings call made while detached throws InvalidOperationException from the
        // settings proxy.
        _settingsProxy.Target = null;
        // User error messages then go only to the default logger and are no longer collected
        // anywhere.
        _loggingProxy.Target = _defaultLogging;
    }

    /// <summary>
    /// Returns null when the plug-in knows neither a display value nor a document id, and also when
    /// reading throws, so the caller never sees that exception.
    /// </summary>
    private DocumentReference? RecentDocumentReference()
    {
        try
        {
            var display_value = RecentProperty(USER_DISPLAY_VALUE);
            var document_id = RecentProperty(DOCUMENT_ID);
            // The name and barcode are not part of this test: with only those two present the
            // result is still null.
            if (display_value is null && document_id is null)
            {
                return null;
            }

            // The display value falls back to the document id. For example, with no display value
            // and id "D7", both fields become "D7". The name and barcode may be null despite the
            // non-null markers.
            return new DocumentReference
            {
                UserDisplayValue = display_value ?? document_id!,
                UserDisplayName = RecentProperty(USER_DISPLAY_NAME)!,
                DocumentId = document_id!,
                BarcodeValue = RecentProperty(BARCODE_VALUE)!,
            };
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null;
        }
    }

    /// <summary>
    /// Gets the value only when the plug-in answers 1; any other answer gives null, even when the
    /// plug-in has filled the value.
    /// </summary>
    private string? RecentProperty(int property_id)
    {
        // The plug-in fills the value through the ref argument, so it starts empty rather than
        // null.
        var value = string.Empty;
        return _instance!.RecentDocumentProperty(property_id, ref value) == 1 ? value : null;
    }

    /// <summary>
    /// Safe to call more than once: only the first call does anything.
    /// </summary>
    public void Dispose()
    {
        if (_isDisposed)
        {
            return;
        }

        try
        {
            if (IsLoaded && _instance != null)
            {
                // The instance is unloaded through its assembly only when it was loaded; an
                // instance whose Initialise failed skips this and is only disposed.
                _pluginAssembly?.UnloadInstance(_instance);
            }

            (_instance as IDisposable)?.Dispose();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Runs even when unloading throws, so the plugin always ends disposed and unloaded,
            // and a failed unload is not retried.
            _instance = null;
            IsLoaded = false;
            _isDisposed = true;
        }
    }

    /// <summary>
    /// Passes the connection calls straight through. The ref parameter arrays may be replaced by
    /// the plug-in, and callers read the changed arrays back.
    /// </summary>
    public sealed class ConnectionFace(Plugin plugin, IConnection connection)
    {
        public UserConfigurableParameter[] ConnectionParameters => connection.ConnectionParameters;
        public bool Connect(ref UserConfigurableParameter[] connection_parameters) => connection.Connect(ref connection_parameters);
        public void Disconnect(bool full_disconnect) => connection.Disconnect(full_disconnect);
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] parameters, ref string value_out) =>
            connection.EditCustomParameter(parameter_id, ref parameters, ref value_out);
    }

    public sealed class ImportFace(Plugin plugin, IImport import)
    {
        public UserConfigurableParameter[] ImportParameters => import.ImportParameters;
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] parameters, ref string value_out) =>
            import.EditCustomParameter(parameter_id, ref parameters, ref value_out);

        /// <summary>
        /// The folder, file lists and parameters go to the plug-in unchanged, and the path it
        /// returns is copied into the result.
        /// </summary>
        public ImportDocumentResult ImportDocument(string import_folder, UserConfigurableParameter[] import_parameters, string files_to_import, string files_to_delete)
        {
            var returned_document_path = string.Empty;
            var status = import.ImportDocument(import_folder, ref import_parameters, files_to_import, files_to_delete, ref returned_document_path);
            // The result's message list is always empty: messages the plug-in logs go to the
            // attached context instead.
            return new ImportDocumentResult
            {
                Status = status,
                ReturnedDocumentPath = returned_document_path,
                DocumentReference = status == PluginActionStatusCode.UserAccept ? plugin.RecentDocumentReference()! : null!,
                UserErrorMessages = [],
            };
        }
    }

    public sealed class OutputFace(Plugin plugin, IOutput output)
    {
        public UserConfigurableParameter[] OutputParameters => output.OutputParameters;
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] parameters, ref string value_out) =>
            output.EditCustomParameter(parameter_id, ref parameters, ref value_out);

        public OutputDocumentResult OutputDocument(string document_path, UserConfigurableParameter[] output_parameters, string? previous_document_reference)
        {
            // A null previous reference is passed on to the plug-in as it is.
            var status = output.OutputDocument(document_path, ref output_parameters, previous_document_reference!);
            return new OutputDocumentResult
            {
                Status = status,
                DocumentReference = status == PluginActionStatusCode.UserAccept ? plugin.RecentDocumentReference()! : null!,
                UserErrorMessages = [],
            };
        }
    }

    /// <summary>
    /// Holds no back-reference to the plugin because none of its calls read a document reference or
    /// the context.
    /// </summary>
    public sealed class KfiFace(IKFI kfi)
    {
        public UserConfigurableParameter[] FieldBrowseParameters => kfi.FieldBrowseParameters;
        public int BrowseField(ref UserConfigurableParameter[] field_parameters, ref string[] values_out, ref string[] hidden_values_out) =>
            kfi.BrowseField(ref field_parameters, ref values_out, ref hidden_values_out);
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] parameters, ref string value_out) =>
            kfi.EditCustomParameter(parameter_id, ref parameters, ref value_out);
        public int FieldReturnsHiddenData(ref UserConfigurableParameter[] field_parameters) => kfi.FieldReturnsHiddenData(ref field_parameters);
        public int FieldUsesOwnDialog(ref UserConfigurableParameter[] field_parameters) => kfi.FieldUsesOwnDialog(ref field_parameters);
    }

    /// <summary>
    /// Passes upload calls through to the handler; only UploadDocument adds any logic of its own.
    /// </summary>
    public sealed class UploadFace(Plugin plugin, IUpload upload)
    {
        public UserConfigurableParameter[] UploadParameters => upload.UploadParameters;
        public bool AllowArbitraryFieldNameEntry(ref UserConfigurableParameter[] upload_parameters) => upload.AllowArbitraryFieldNameEntry(ref upload_parameters);
        public int BrowseStaticFieldValue(string field_name, ref string field_value, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] upload_fields) =>
            upload.BrowseStaticFieldValue(field_name, ref field_value, ref upload_parameters, ref upload_fields);
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] parameters, ref string value_out) =>
            upload.EditCustomParameter(parameter_id, ref parameters, ref value_out);
        public int GetBuiltinUploadFields(ref UploadTargetField[] upload_fields) => upload.GetBuiltinUploadFields(ref upload_fields);
        public int GetCustomUploadFields(ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] custom_fields) =>
            upload.GetCustomUploadFields(ref upload_fields, ref upload_parameters, ref custom_fields);
        public int GetUploadFieldTypes(ref string[] upload_field_types) => upload.GetUploadFieldTypes(ref upload_field_types);

        /// <summary>
        /// The plug-in reports its progress to nobody; after a successful upload the reference of the
        /// uploaded document is read back.
        /// </summary>
        public UploadDocumentResult UploadDocument(string document_path, string index_file_path, UploadTargetField[] upload_fields, UserConfigurableParameter[] upload_parameters)
        {
            // A new silent provider on each call; the status it records is dropped when the call
            // returns.
            IStatusProvider status = new SilentStatusProvider();
            // The ref arguments may be changed by the plug-in, but the result does not carry them
            // back; only success and the document reference are returned.
            var success = upload.UploadDocument(document_path, index_file_path, ref upload_fields, ref upload_parameters, ref status);
            return new UploadDocumentResult
            {
                Success = success,
                DocumentReference = success ? plugin.RecentDocumentReference()! : null!,
                UserErrorMessages = [],
            };
        }
    }

    /// <summary>
    /// Validation through the plug-in's browse: the value is valid when the plug-in accepts it and hands
    /// back the same first value (trimmed, ignoring case), as the plug-in host validates.
    /// </summary>
    public sealed class ValidationFace(Plugin plugin, IKFI kfi)
    {
        public UserConfigurableParameter[] CustomParameters => kfi.FieldBrowseParameters;
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] parameters, ref string value_out) =>
            kfi.EditCustomParameter(parameter_id, ref parameters, ref value_out);

        /// <summary>
        /// The attached context is in validation mode during the call, and the message the plug-in leaves
        /// there comes back with the outcome.
        /// </summary>
        public ValidateFieldOutcome ValidateField(UserConfigurableParameter[] validation_parameters, string[] values, string[] hidden_values)
        {
            // Without an attached context the call still runs, but the returned message is empty
            // and validation mode is never set.
            var context = plugin.AttachedContext;
            if (context != null)
            {
                context.IsValidationMode = true;
                // Cleared first so a message left by an earlier validation cannot come back with
                // this result.
                context.ValidationErrorMessage = string.Empty;
            }

            try
            {
                // Taken before the call because BrowseField receives values by ref and may replace
                // the array.
                var original = values.FirstOrDefault()?.Trim() ?? string.Empty;
                var status = kfi.BrowseField(ref validation_parameters, ref values, ref hidden_values);
                // For example ["  Abc "] accepted with ["abc"] is valid, since "Abc" and "abc"
                // match ignoring case. ["Abd"] is invalid, as is any status other than 1 or an
                // empty array.
                var is_valid = status == PluginActionStatusCode.UserAccept && values is { Length: > 0 }
                               && string.Equals(values[0]?.Trim() ?? string.Empty, original, StringComparison.CurrentCultureIgnoreCase);
                // The message is read while validation mode is still on, before the finally block
                // switches it off.
                return new ValidateFieldOutcome(status, is_valid, context?.ValidationErrorMessage ?? string.Empty);
            }
            finally
            {
                // Mode is switched off even when BrowseField throws; the error message is left in
                // place for the caller.
                if (context != null)
                {
                    context.IsValidationMode = false;
                }
            }
        }
    }

    public sealed record ValidateFieldOutcome(int Status, bool IsValid, string ValidationErrorMessage);

    /// <summary>
    /// Records the last message and position it is given, so the plug-in's status calls succeed
    /// without any display.
    /// </summary>
    private sealed class SilentStatusProvider : IStatusProvider
    {
        public int ProgessIncrements { get; set; }
        public int ProgressPosition { get; set; }
        public string StatusMessage { get; private set; } = string.Empty;
        public void IncrementStatus(string status_message) => StatusMessage = status_message;
        public void SetStatus(string status_message, int progress_position)
        {
            StatusMessage = status_message;
            ProgressPosition = progress_position;
        }
    }

    /// <summary>
    /// Handed to the plug-in once at Initialise; the target changes with each attached context.
    /// </summary>
    private sealed class SettingsProxy : ISystemSettings
    {
        /// <summary>
        /// Null while detached; the constructor leaves it null until a context is attached.
        /// </summary>
        public ISystemSettings? Target { get; set; }

        /// <summary>
        /// Every member below goes through this, so the settings calls fail in the same way while
        /// no context is attached.
        /// </summary>
        private ISystemSettings T => Target ?? throw new InvalidOperationException("No plugin context is attached");

        public string[] ArraySetting(string key_path, ref string[] default_value) => T.ArraySetting(key_path, ref default_value);
        public bool BooleanSetting(string key_path, bool default_value) => T.BooleanSetting(key_path, default_value);
        public DateTime DateSetting(string key_path, DateTime default_value) => T.DateSetting(key_path, default_value);
        public double DoubleSetting(string key_path, double default_value) => T.DoubleSetting(key_path, default_value);
        public string EncryptedSetting(string key_path, string default_value) => T.EncryptedSetting(key_path, default_value);
        public int IntegerSetting(string key_path, int default_value) => T.IntegerSetting(key_path, default_value);
        public string PathSetting(string key_path, string default_value) => T.PathSetting(key_path, default_value);
        public void SaveArraySetting(string key_path, ref string[] new_value) => T.SaveArraySetting(key_path, ref new_value);
        public void SaveBooleanSetting(string key_path, bool new_value) => T.SaveBooleanSetting(key_path, new_value);
        public void SaveDateSetting(string key_path, DateTime new_value) => T.SaveDateSetting(key_path, new_value);
        public void SaveDoubleSetting(string key_path, double new_value) => T.SaveDoubleSetting(key_path, new_value);
        public void SaveEncryptedSetting(string key_path, string new_value) => T.SaveEncryptedSetting(key_path, new_value);
        public void SaveIntegerSetting(string key_path, int new_value) => T.SaveIntegerSetting(key_path, new_value);
        public void SavePathSetting(string key_path, string new_value) => T.SavePathSetting(key_path, new_value);
        public void SaveStringSetting(string key_path, string new_value) => T.SaveStringSetting(key_path, new_value);
        public string StringSetting(string key_path, string default_value) => T.StringSetting(key_path, default_value);
    }

    /// <summary>
    /// Its target is never null once the constructor has run, because DetachContext and
    /// AttachContext both set it.
    /// </summary>
    private sealed class LoggingProxy : ILogging
    {
        public ILogging Target { get; set; } = null!;
        public void LogPluginMessage(string log_message, PluginDebugLevel log_level) => Target.LogPluginMessage(log_message, log_level);
        public void LogUserErrorMessage(string error_message) => Target.LogUserErrorMessage(error_message);
    }
}
