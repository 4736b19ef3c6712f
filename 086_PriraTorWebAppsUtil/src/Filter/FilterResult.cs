namespace PriraTor.WebApps.Util.Filter;

/// <summary>
/// The text a FilterHelper produced from its input, with every placeholder replaced. Callers use
/// it as a string.
/// </summary>
public sealed class FilterResult
{
    public FilterResult(string value)
    {
        Value = value;
    }

    public string Value { get; }

    // The stage executors' (056) name for the produced text.
    public string Result => Value;

    public override string ToString() => Value ?? string.Empty;

    public static implicit operator string(FilterResult result) => result?.Value;
}
