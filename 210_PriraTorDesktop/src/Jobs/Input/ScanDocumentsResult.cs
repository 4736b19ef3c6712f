namespace PriraTor.Desktop.Jobs.Input;

internal class ScanDocumentsResult
{
    public bool Success { get; set; }
    /// <summary>
    /// -1 means no page index has been set.
    /// </summary>
    public int PagesInsertedAtIndex { get; set; } = -1;
}
