using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// Pairs a display name with an SMTP authentication method for a picker.
/// </summary>
internal record EmailAuthenticationTypeModel
{
    public required string Name { get; init; }
    public EmailAuthMethods AuthenticationMethod { get; init; }
}
