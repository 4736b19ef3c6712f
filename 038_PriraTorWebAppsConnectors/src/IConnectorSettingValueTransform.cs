using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors;

/// <summary>
/// Changes a setting's value on its way to or from the connector (decrypting passwords, replacing
/// placeholders ...).
/// </summary>
public interface IConnectorSettingValueTransform
{
    string? Transform(ISetting definition, string? value);
}
