/*
 * Holds the details reported for an upload plugin. Identity, version, path and licence flags are
 * required or init-only and are set once at creation. Settings, built-in fields, field types and
 * the arbitrary-name flag are filled afterwards by GetPluginDetails when the plugin is licensed.
 */
using PriraTor.IntegrationServices.Contracts.V1.Models;
using PriraTor.IntegrationServices.Plugins;

namespace PriraTor.Core.IntegrationServices;

public class UploadPluginDetails : IUploadPluginDetails
{
    /// <inheritdoc />
    public required string Id { get; init; }

    /// <inheritdoc />
    public required string DisplayName { get; init; }

    /// <inheritdoc />
    public required Version Version { get; init; }

    /// <inheritdoc />
    public required string AssemblyPath { get; init; }

    /// <inheritdoc />
    public bool IsExternal { get; init; }

    /// <inheritdoc />
    public bool IsLicensed { get; init; }

    /// <inheritdoc />
    public IEnumerable<Setting> ConnectionSettings { get; set; }

    /// <inheritdoc />
    public IEnumerable<Setting> UploadSettings { get; set; }

    /// <inheritdoc />
    public IEnumerable<UploadField> BuiltinFields { get; set; }

    /// <inheritdoc />
    public IEnumerable<string> FieldTypes { get; set; }

    /// <inheritdoc />
    public bool AllowArbitraryFieldNameEntry { get; set; }
}
