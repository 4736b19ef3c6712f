/*
 * Holds a handler's answer, with properties set only at initialization; Empty is a shared instance
 * whose value is an empty string.
 */
namespace PriraTor.Placeholders;

public sealed class ReplaceResult
{
    public static readonly ReplaceResult Empty = new ReplaceResult { Value = string.Empty };

    public string? Value { get; init; }
    public bool ValueContainsPlaceholders { get; init; }

    public bool PreventEscapingDoubleQuotes { get; init; }
}
