/*
 * Static fields let tests see and steer what happens on plugin instances that the host creates
 * itself. Initialise stores one setting in SettingSeen, logs one info message and returns
 * InitialiseResult, and Disconnect counts calls. The nested handlers do nothing and answer with
 * zero, false or empty arrays.
 */
using PriraTor.Interfaces;

namespace Integrations.Tests._125_PriraTor;

/// <summary>
/// The one plug-in class of this test assembly: it offers a KFI and an upload handler and no import
/// or output handler, and counts how often the host disconnects it.
/// </summary>
public class TestPlugin : IConnection
{
    /// <summary>
    /// KFI handler that never changes its ref arguments and always returns 0.
    /// </summary>
    private sealed class Kfi : IKFI
    {
        public UserConfigurableParameter[] FieldBrowseParameters => [];
        public int BrowseField(ref UserConfigurableParameter[] field_parameters, ref string[] values_out, ref string[] hidden_values_out) => 0;
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] field_parameters, ref string value_out) => 0;
        public int FieldReturnsHiddenData(ref UserConfigurableParameter[] field_parameters) => 0;
        public int FieldUsesOwnDialog(ref UserConfigurableParameter[] field_parameters) => 0;
    }

    private sealed class Upload : IUpload
    {
        public UserConfigurableParameter[] UploadParameters => [];
        public bool AllowArbitraryFieldNameEntry(ref UserConfigurableParameter[] upload_parameters) => false;
        public int BrowseStaticFieldValue(string field_name, ref string field_value, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] upload_fields) => 0;
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] upload_parameters, ref string value_out) => 0;
        public int GetBuiltinUploadFields(ref UploadTargetField[] upload_fields) => 0;
        public int GetCustomUploadFields(ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] custom_fields) => 0;
        public int GetUploadFieldTypes(ref string[] upload_field_types) => 0;
        public bool UploadDocument(string document_path, string index_file_path, ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref IStatusProvider upload_status) => false;
    }

    /// <summary>
    /// Incremented with Interlocked, so concurrent disconnects are all counted.
    /// </summary>
    public static int Disconnects;
    /// <summary>
    /// A test sets this to false to make initialisation fail and sets it back to true afterwards.
    /// </summary>
    public static bool InitialiseResult = true;
    public static string? SettingSeen;

    public bool Initialise(ref ISystemSettings system_settings, ref ILogging plugin_log)
    {
        // The manifest test expects "fallback" here, meaning the settings it supplies return the
        // given default for Key.
        SettingSeen = system_settings.StringSetting("Key", "fallback");
        // The manifest test finds this message logged with the plugin id prefix at Information
        // level.
        plugin_log.LogPluginMessage("initialised", PluginDebugLevel.PI_DBG_INFO);
        return InitialiseResult;
    }

    public bool Connect(ref UserConfigurableParameter[] connection_parameters) => true;
    public void Disconnect(bool full_disconnect) => Interlocked.Increment(ref Disconnects);
    public int RecentDocumentProperty(int property_id, ref string value_out) => 0;
    public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] connection_parameters, ref string value_out) => 0;
    public UserConfigurableParameter[] ConnectionParameters => [];

    /// <summary>
    /// Null handlers are what the manifest reports as no import or output support.
    /// </summary>
    public IImport ImportHandler => null!;
    public IOutput OutputHandler => null!;
    /// <summary>
    /// Created once per plugin instance, so each read returns the same handler.
    /// </summary>
    public IKFI KFIHandler { get; } = new Kfi();
    public IUpload UploadHandler { get; } = new Upload();
}
