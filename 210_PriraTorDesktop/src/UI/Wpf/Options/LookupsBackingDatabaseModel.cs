/*
 * Pairs a required display name with a LookupsBackingDatabase type.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal record LookupsBackingDatabaseModel
{
    public required string Name { get; init; }
    public LookupsBackingDatabase DatabaseType { get; init; }
}
