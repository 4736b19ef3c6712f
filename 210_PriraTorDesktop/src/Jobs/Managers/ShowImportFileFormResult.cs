/*
 * Returns the options picked in the import file form, or that the user cancelled.
 */
using PriraTor.Core.Jobs.Managers;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class ShowImportFileFormResult
    {
        public SelectImportFileOptions SelectImportFileOptions { get; set; }
        public bool UserCancelled { get; set; }
    }
}
