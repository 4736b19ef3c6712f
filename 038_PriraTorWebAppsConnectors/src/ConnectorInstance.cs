/*
 * Immutable record of one configured connector: its Guid key, the connector it uses, a name, a
 * description and its setting values.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors;

public partial record ConnectorInstance
{
    // These get generated.

    // contstructor -> [SetsRequiredMembers]

    public required Guid Id { get; init; }
    public required string ConnectorId { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required IReadOnlyList<ConnectorInstanceSetting> ConnectionSettings { get; init; }
}
