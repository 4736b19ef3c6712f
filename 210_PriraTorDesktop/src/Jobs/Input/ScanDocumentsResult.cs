namespace PriraTor.Desktop.Jobs.Input;

internal class ScanDocumentsResult
{
    public bool Success { get; set; }
    /// <summary>
    /// -1 means no page index has been set.
    /// </summary>
    public int PagesInsertedAtIndex { get; set; } = -1;
    /// <summary>
    /// The scan's transform events, with their placeholders expanded.
    /// </summary>
    public IReadOnlyList<string> TransformEvents { get; init; } = [];
}
