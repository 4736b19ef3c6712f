// Interface the code implements and calls; written from its implementors (UploadPluginDetails.cs).
using PriraTor.IntegrationServices.Contracts.V1.Models;
using PriraTor.IntegrationServices.Plugins;

namespace PriraTor.IntegrationServices.Plugins;

/// <summary>
/// Id, name, version, assembly path and the external and licensed flags are read-only. The settings
/// lists, built-in fields, field types and the arbitrary field-name flag can be set.
/// </summary>
public interface IUploadPluginDetails
{
    string Id { get; }
    string DisplayName { get; }
    Version Version { get; }
    string AssemblyPath { get; }
    bool IsExternal { get; }
    bool IsLicensed { get; }
    /// <summary>
    /// Connection settings and upload settings are kept as two separate lists of the same Setting
    /// type.
    /// </summary>
    IEnumerable<Setting> ConnectionSettings { get; set; }
    IEnumerable<Setting> UploadSettings { get; set; }
    IEnumerable<UploadField> BuiltinFields { get; set; }
    IEnumerable<string> FieldTypes { get; set; }
    bool AllowArbitraryFieldNameEntry { get; set; }
}
