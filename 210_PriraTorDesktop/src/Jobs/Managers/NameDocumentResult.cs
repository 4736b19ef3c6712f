/*
 * Carries the outcome of naming an output document: success or user cancellation, plus the chosen
 * folder, file name and path.
 */
using System.Windows.Forms;
using PriraTor.Core.Jobs;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class NameDocumentResult
    {
        public bool Successful { get; set; }

        public bool UserCancelled { get; set; }

        public string ChildFolderPath { get; set; }

        public string FileName { get; set; }

        public string UserSelectedFilePath { get; set; }
    }
}
