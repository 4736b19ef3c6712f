/*
 * Pairs a required display name with a KioskModes value.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal record KioskModeModel
{
    public required string Name { get; init; }
    public KioskModes Mode { get; init; }
}
