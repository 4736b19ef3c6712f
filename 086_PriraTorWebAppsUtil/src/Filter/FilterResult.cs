namespace PriraTor.WebApps.Util.Filter;

/// <summary>
/// The text a FilterHelper produced from its input, with every placeholder replaced. Callers use
/// it as a string.
/// </summary>
public sealed class FilterResult
{
    public FilterResult(string value, bool isSuccess = true)
    {
        Value = value;
        IsSuccess = isSuccess;
    }

    public string Value { get; }

    // The stage executors' (056) name for the produced text.
    public string Result => Value;

    // False when a placeholder could not be evaluated and was kept as written (the export stage
    // (056) then stops before writing).
    public bool IsSuccess { get; }

    public override string ToString() => Value ?? string.Empty;

    // The populate-default pre-processing stage (056) tests the produced text as it tests strings.
    public bool IsNullOrWhitespace() => string.IsNullOrWhiteSpace(Value);

    public static implicit operator string(FilterResult result) => result?.Value;
}
