/*
 * One row as values keyed by string; callers must cast each object.
 */
namespace PriraTor.WebApps.Integrations.Abstractions;

public sealed class TableQueryResultRow
{
    public required IReadOnlyDictionary<string, object> Properties { get; init; }
}
