/*
 * A minimal IConnection for the plug-in host tests. Every connection member succeeds or returns
 * empty or zero. The import, output and KFI handlers are null, and only UploadHandler is a real
 * object, whose members all do nothing. The plug-in host test expects the manifest for this type
 * to report upload support and no job import.
 */
using PriraTor.Interfaces;

namespace Server.Tests.TestPlugin;

/// <summary>
/// A plug-in for the plug-in host tests: an upload handler only.
/// </summary>
public sealed class TestPlugin : IConnection
{
    public bool Initialise(ref ISystemSettings system_settings, ref ILogging plugin_log) => true;
    public bool Connect(ref UserConfigurableParameter[] connection_parameters) => true;
    public void Disconnect(bool full_disconnect) { }
    public int RecentDocumentProperty(int property_id, ref string value_out) => 0;
    public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] connection_parameters, ref string value_out) => 0;
    public UserConfigurableParameter[] ConnectionParameters => [];
    /// <summary>
    /// The null-forgiving operator only silences the nullable warning; readers of these three
    /// handlers get null.
    /// </summary>
    public IImport ImportHandler => null!;
    public IOutput OutputHandler => null!;
    public IKFI KFIHandler => null!;
    /// <summary>
    /// The handler is created once with the plug-in, so every read returns the same instance.
    /// </summary>
    public IUpload UploadHandler { get; } = new TestUpload();

    private sealed class TestUpload : IUpload
    {
        public UserConfigurableParameter[] UploadParameters => [];
        public bool AllowArbitraryFieldNameEntry(ref UserConfigurableParameter[] upload_parameters) => false;
        public int BrowseStaticFieldValue(string field_name, ref string field_value, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] upload_fields) => 0;
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] upload_parameters, ref string value_out) => 0;
        public int GetBuiltinUploadFields(ref UploadTargetField[] upload_fields) => 0;
        public int GetCustomUploadFields(ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] custom_fields) => 0;
        public int GetUploadFieldTypes(ref string[] upload_field_types) => 0;
        /// <summary>
        /// Returns false without reading either path, so no document is ever uploaded.
        /// </summary>
        public bool UploadDocument(string document_path, string index_file_path, ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref IStatusProvider upload_status) => false;
    }
}
