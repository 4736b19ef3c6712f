/*
 * Describes one group's result: its zone is given twice, once in pixels and once in inches, along
 * with its hits and any errors.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.Kfi.Contracts;

public sealed class KfiGroupOutputData
{
    public required string Name { get; init; }
    public required int Index { get; init; }
    public required int PageNumber { get; init; }
    /// <summary>
    /// Both zone rectangles are required, unlike a field's optional recognition bounds.
    /// </summary>
    public required KfiZoneBounds ZoneRectangleInPixels { get; init; }
    public required KfiZoneBounds ZoneRectangleInInches { get; init; }
    public required IReadOnlyList<string> Hits { get; init; }
    public required bool HasError { get; init; }
    public required IReadOnlyList<string> ErrorMessages { get; init; }
}
