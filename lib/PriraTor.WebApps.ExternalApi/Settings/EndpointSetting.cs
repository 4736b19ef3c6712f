// Part of the external-API endpoint framework (see Modules/IEndpointModule.cs): the settings an endpoint
// asks for, and the values an instance or a field gives them.
namespace PriraTor.WebApps.ExternalApi.Settings;

public abstract class EndpointSetting
{
    public virtual string Id { get; set; }
    public virtual string Name { get; set; }
    public virtual string Description { get; set; }
    public virtual bool Required { get; set; } = true;
}

public class TextEndpointSetting : EndpointSetting;

public class SecretEndpointSetting : EndpointSetting;

public class SelectEndpointSetting : EndpointSetting
{
    public IDictionary<string, string> Options { get; set; }
    public SelectEndpointSettingType Type { get; set; }
}

/// <summary>
/// How a select setting is offered: one visible choice, or a choice kept hidden like a secret.
/// </summary>
public enum SelectEndpointSettingType
{
    Single,
    Concealed
}

public class SettingValue
{
    public string Id { get; set; }
    public string Value { get; set; }
    public string[] Values { get; set; }
}

public static class SettingExtensions
{
    public static SettingValue GetSetting(this IEnumerable<SettingValue> settings, string settingId) =>
        settings.FirstOrDefault(s => s.Id == settingId);

    /// <summary>
    /// The single value of a setting, or its first value where it holds a list; null when it is not set.
    /// </summary>
    public static string GetSettingValue(this IEnumerable<SettingValue> settings, string settingId)
    {
        var setting = settings.GetSetting(settingId);
        return setting?.Value ?? setting?.Values?.FirstOrDefault();
    }
}
