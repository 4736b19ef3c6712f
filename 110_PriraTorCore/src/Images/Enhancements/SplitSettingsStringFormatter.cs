/*
 * Summarises a grid split as the number of pieces it produces. With n column split positions and m
 * row split positions there are (n+1)*(m+1) pieces, so 2 column splits and 1 row split give "Split
 * into 6".
 */
namespace PriraTor.Core.Images.Enhancements;

public class SplitSettingsStringFormatter
{
    private readonly IReadOnlyList<decimal>? _rowSplits;
    private readonly IReadOnlyList<decimal>? _columnSplits;

    public SplitSettingsStringFormatter(IReadOnlyList<decimal>? column_splits, IReadOnlyList<decimal>? row_splits)
    {
        // Null lists become empty arrays, so Format can count them without null checks.
        _columnSplits = column_splits ?? Array.Empty<decimal>();
        _rowSplits = row_splits ?? Array.Empty<decimal>();
    }

    public string Format()
    {
        int total_parts = (_columnSplits!.Count + 1) * (_rowSplits!.Count + 1);

        // With no splits on either axis the product is 1, which is reported as no splitting.
        if (total_parts > 1)
        {
            return $"Split into {total_parts}";
        }

        return "(no splitting)";
    }
}
