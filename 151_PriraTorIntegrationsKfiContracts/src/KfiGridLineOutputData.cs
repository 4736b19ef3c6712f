/*
 * One grid line of a field, holding its index and its cells.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.Kfi.Contracts;

public class KfiGridLineOutputData
{
    public required int Index { get; init; }
    public required IReadOnlyList<KfiGridLineCellOutputData> Cells { get; init; }
}
