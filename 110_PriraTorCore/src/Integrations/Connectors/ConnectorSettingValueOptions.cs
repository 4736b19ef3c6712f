/*
 * Holds the per-setting options passed to the settings store when reading or writing a value: the
 * default value, whether the value is encrypted, and whether it is a path.
 */
namespace PriraTor.Core.Integrations.Connectors;

public readonly record struct ConnectorSettingValueOptions
{
    public string? DefaultValue { get; init; }
    public bool IsEncrypted { get; init; }

    public bool IsPath { get; init; }
}
