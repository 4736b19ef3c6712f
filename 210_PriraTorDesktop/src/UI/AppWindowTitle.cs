// Written for the build (not shipped): the title the client's windows show, the application's name followed by the
// parts the window names (server name, "Viewer", a document ...), the empty ones left out.
using System.Linq;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.UI;

internal sealed class AppWindowTitle
{
    public AppWindowTitle(params string?[] parts)
    {
        var name = ApplicationInstance.ApplicationInfo?.ApplicationName ?? string.Empty;
        Value = string.Join(" - ", new[] { name }.Concat(parts ?? System.Array.Empty<string?>()).Where(p => !string.IsNullOrWhiteSpace(p)));
    }

    /// <summary>For example "PriraTor - Server 1 - Viewer".</summary>
    public string Value { get; }
}
