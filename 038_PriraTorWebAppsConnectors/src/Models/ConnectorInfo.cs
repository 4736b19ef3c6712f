namespace PriraTor.WebApps.Connectors.Models;

/// <summary>
/// One connector type found in an assembly, with the actions it registers.
/// </summary>
public class ConnectorInfo
{
    public string TypeName { get; set; }

    public string Id { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Whether the manager loads this connector; the catalogue file can turn one off.
    /// </summary>
    public bool Enabled { get; set; } = true;

    public List<ActionInfo> Actions { get; set; } = new List<ActionInfo>();

    public ConnectorInfo DeepClone()
    {
        var clone = (ConnectorInfo)MemberwiseClone();
        clone.Actions = Actions.Select(action => action.DeepClone()).ToList();
        return clone;
    }
}
