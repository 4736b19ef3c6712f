// Part of the external-API endpoint framework (see Modules/IEndpointModule.cs).
using PriraTor.WebApps.ExternalApi.Settings;

namespace PriraTor.WebApps.ExternalApi.Modules.Capabilities;

/// <summary>
/// Callers start with Create, call the With methods in any order, then call Build; each Build
/// copies the settings collected so far into its own array.
/// </summary>
public class CapabilityBuilder
{
    private string _id;
    private string _name;
    private string _description;
    private readonly SettingsBuilder _settingsBuilder = new();

    /// <summary>
    /// The constructor is private, so Create is the only way to get a builder.
    /// </summary>
    private CapabilityBuilder()
    {
    }

    public static CapabilityBuilder Create() => new();

    public IEndpointCapability Build() => new Capability
    {
        Id = _id,
        Name = _name,
        Description = _description,
        Settings = _settingsBuilder.Settings.ToArray()
    };

    public CapabilityBuilder WithId(string id)
    {
        _id = id;
        return this;
    }

    public CapabilityBuilder WithName(string name)
    {
        _name = name;
        return this;
    }

    public CapabilityBuilder WithDescription(string description)
    {
        _description = description;
        return this;
    }

    /// <summary>
    /// The callback runs at once against the one shared SettingsBuilder, so calling this again adds
    /// to the settings already collected instead of replacing them.
    /// </summary>
    public CapabilityBuilder WithSettings(Action<SettingsBuilder> settings)
    {
        settings(_settingsBuilder);
        return this;
    }

    /// <summary>
    /// This type is private, so a capability built here can only come from Build;
    /// GetCapabilitySettings returns the same array Build stored.
    /// </summary>
    private class Capability : IEndpointCapability
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public EndpointSetting[] Settings { get; set; }

        public IEnumerable<EndpointSetting> GetCapabilitySettings() => Settings;
    }
}

public class SettingsBuilder
{
    private readonly List<EndpointSetting> _settings = new();

    public SettingsBuilder AddSetting(EndpointSetting setting)
    {
        _settings.Add(setting);
        return this;
    }

    /// <summary>
    /// This is a read-only view over the live list, so it shows later additions; Build detaches it
    /// with ToArray.
    /// </summary>
    public IEnumerable<EndpointSetting> Settings => _settings.AsReadOnly();
}
