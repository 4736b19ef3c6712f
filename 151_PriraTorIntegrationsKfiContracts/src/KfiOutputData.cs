/*
 * The result the query returns: every group and every field, both lists required.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.Kfi.Contracts;

public sealed class KfiOutputData
{
    public required IReadOnlyList<KfiGroupOutputData> Groups { get; init; }
    public required IReadOnlyList<KfiFieldOutputData> Fields { get; init; }
}
