using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// A connector or plug-in that a connection profile can target, as the connection profile screen lists it.
/// </summary>
internal sealed class ConnectionTargetViewModel
{
    public ConnectionTargetViewModel(string id, string display_name, ConnectionTypes type, ConnectionTargetStatus status)
    {
        Id = id;
        DisplayName = display_name;
        Type = type;
        Status = status;
    }

    public string Id { get; }

    public string DisplayName { get; }

    public ConnectionTypes Type { get; }

    public ConnectionTargetStatus Status { get; }
}
