/*
 * Serves two fixed file-type strings, set in the constructor, as read-only setting values. The
 * import and delete keys each return their stored string, which may be null, inside a result.
 * Every other key returns a null result, and every write is refused with false.
 */
namespace PriraTor.PluginHost.SettingHandlers;

internal sealed class ImportFileTypesSettingHandler : ISettingHandler
{
    private readonly string _importFileTypes;
    private readonly string _deleteFileTypes;

    public ImportFileTypesSettingHandler(string import_file_types, string delete_file_types)
    {
        _importFileTypes = import_file_types;
        _deleteFileTypes = delete_file_types;
    }

    public GetSettingValueResult GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path)
    {
        return key.LowercasePath switch
        {
            @"system\job\importfiletypes" => new GetSettingValueResult(_importFileTypes),
            @"system\job\deletefiletypes" => new GetSettingValueResult(_deleteFileTypes),
            _ => null
        };
    }

    /// <summary>
    /// Writes are never accepted, so the stored strings stay as they were constructed.
    /// </summary>
    public bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path)
    {
        return false;
    }
}
