namespace PriraTor.Configuration.Models;

/// <summary>
/// This class will contain the information necessary to for a Data Source Profile or Destination to communicate with
/// a data source or destination.
/// </summary>
public sealed record DataSourceConnectionSettings : IDeepCloneable<DataSourceConnectionSettings>
{
    /// <summary>
    /// "with" gives a shallow copy, so every mutable member must be replaced here. ConnectorId and
    /// ConnectorActionId are strings and can be shared.
    /// </summary>
    public DataSourceConnectionSettings DeepClone() => this with
        {
            ConnectionSettings = ConnectionSettings.Clone(),
            ActionSettings = ActionSettings.Clone(),
            ConnectionProfileReference = ConnectionProfileReference.DeepClone()
        };

    /// <summary>
    /// The ID of the connector used to get/send data.
    /// </summary>
    public string ConnectorId { get; set; } = "Odbc";

    /// <summary>
    /// A connector profile reference that can point to a connector settings profile whose connection parameters would
    /// be given preference.
    /// </summary>
    public ConnectionProfileReference ConnectionProfileReference { get; set; } = new();

    /// <summary>
    /// The action the connector will perform (query rows, get distinct results etc).
    /// </summary>
    public string ConnectorActionId { get; set; } = "QueryRows";

    /// <summary>
    /// Connector specific settings required to communicate with the data source or destination.
    /// </summary>
    public ConnectorSettings ConnectionSettings { get; set; } = new();

    /// <summary>
    /// Connector action (e.g. query) settings that contains the settings for what and how to query the source.
    /// </summary>
    public ConnectorSettings ActionSettings { get; set; } = new();
}
