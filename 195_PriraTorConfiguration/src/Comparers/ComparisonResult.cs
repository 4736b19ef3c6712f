/*
 * Holds one property's original and current values from a comparison, and whether they differ.
 */
using System.Reflection;

namespace PriraTor.Configuration.Comparers;

public class ComparisonResult
{
    public required PropertyInfo Property { get; init; }
    public required object OriginalValue { get; init; }
    public required object CurrentValue { get; init; }
    public bool IsModified { get; init; }
}
