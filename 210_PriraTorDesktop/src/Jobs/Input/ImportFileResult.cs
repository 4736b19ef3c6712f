/*
 * Carries the outcome of a file import: success flag, insertion index and error text.
 */
namespace PriraTor.Desktop.Jobs.Input;

internal class ImportFileResult
{
    public bool Succeeded
    {
        get;
        set;
    }

    /// <summary>
    /// Stays -1 until set.
    /// </summary>
    public int PagesInsertedAtIndex { get; set; } = -1;

    public string ErrorMessage
    {
        get;
        set;
    } = string.Empty;
}
