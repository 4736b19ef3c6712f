/*
 * Holds the outcome of a naming step: a success flag, a user-cancelled flag, and three path
 * strings that start empty rather than null.
 */
namespace PriraTor.Desktop.Jobs.Output
{
    internal class NameDocumentResult
    {
        public bool Successful { get; set; }

        public bool UserCancelled { get; set; }

        public string ChildFolderPath { get; set; } = string.Empty;

        public string FileName { get; set; } = string.Empty;

        public string UserSelectedFilePath { get; set; } = string.Empty;
    }
}
