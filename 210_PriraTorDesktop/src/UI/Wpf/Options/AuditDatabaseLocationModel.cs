/*
 * Pairs a required display name with an audit database location value.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal record AuditDatabaseLocationModel
{
    public required string Name { get; init; }
    public AuditDatabaseLocations Location { get; init; }
}
