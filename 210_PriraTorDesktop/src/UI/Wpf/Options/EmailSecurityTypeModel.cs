namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// Pairs a display name with an SMTP connection security type for a picker.
/// </summary>
internal record EmailSecurityTypeModel
{
    public required string Name { get; init; }
    public PriraTor.Configuration.Models.EmailSecurityTypes SecurityType { get; init; }
}
