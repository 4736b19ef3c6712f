/*
 * Reports scan success and the page insertion index, which defaults to -1.
 */
namespace PriraTor.Desktop.Jobs.Managers
{
    internal class ScanDocumentsResult
    {
        public bool Success { get; set; }
        public int PagesInsertedAtIndex { get; set; } = -1;
    }
}
