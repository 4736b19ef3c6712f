namespace PriraTor.WebApps.Connectors.Models;

/// <summary>
/// One action a connector registers: its id, text and kind.
/// </summary>
public class ActionInfo
{
    public string Id { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    public ActionTypes ActionType { get; set; }

    public ActionInfo DeepClone() => (ActionInfo)MemberwiseClone();
}
