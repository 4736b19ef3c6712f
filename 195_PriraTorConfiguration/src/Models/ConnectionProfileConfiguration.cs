namespace PriraTor.Configuration.Models;

/// <summary>
/// This class represents the necessary information required to connect to a connector backed system. It stores
/// metadata required to identify this connector and how to connect to it (i.e. username, password, database name, etc).
/// </summary>
public sealed class ConnectionProfileConfiguration : IPrimaryConfigurationObject<ConnectionProfileConfiguration>
{
    public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();

    public string Name { get; set; } = string.Empty;

    public ConnectionTypes Type { get; set; } = ConnectionTypes.Connector;

    public string TargetId { get; set; } = string.Empty;

    public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();

    public PluginSettings PluginSettings { get; private set; } = new PluginSettings();

    public NamedObjectReference<ConnectionProfileConfiguration> AliasOf { get; set; } =
        NamedObjectReference<ConnectionProfileConfiguration>.EmptyReference;

    public ConnectionProfileConfiguration()
    {
    }

    /// <param name="connector_settings">The settings for the associated connector.</param>
    /// <param name="plugin_settings">The settings for the associated plugin.</param>
    public ConnectionProfileConfiguration(ConnectorSettings connector_settings, PluginSettings plugin_settings)
    {
        // The given instances are stored as they are, not copied, so the caller still shares them.
        ConnectorSettings = connector_settings;
        PluginSettings = plugin_settings;
    }

    /// <summary>
    /// The memberwise copy in DeepClone carries this flag over.
    /// </summary>
    public bool ResetTokenOnStartup { get; set; }

    public ConnectionProfileConfiguration DeepClone()
    {
        // MemberwiseClone copies the strings, the enum, this flag and AliasOf by reference. Only
        // the three members reassigned below get copies of their own.
        var copy = (ConnectionProfileConfiguration)MemberwiseClone();
        copy.Meta = Meta.DeepClone();
        copy.ConnectorSettings = ConnectorSettings.Clone();
        copy.PluginSettings = PluginSettings.DeepClone();
        return copy;
    }

    /// <summary>
    /// The copy gets a fresh PrimaryMetaSettings from Now(), so it does not share the source's Uid
    /// and can be stored as a separate profile.
    /// </summary>
    public ConnectionProfileConfiguration CloneAsNew(string new_name)
    {
        var copy = DeepClone();
        copy.Name = new_name;
        copy.Meta = PrimaryMetaSettings.Now();

        return copy;
    }

    /// <summary>
    /// The reference records the current Name and Uid. Renaming the profile later does not update
    /// references already handed out.
    /// </summary>
    public NamedObjectReference<ConnectionProfileConfiguration> ToNamedReference() => new()
        { Name = Name, Uid = Meta.Uid };
}
