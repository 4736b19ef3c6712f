/*
 * Reports import or export progress as a message plus an integer value.
 */
namespace PriraTor.Desktop.Settings.ImportExport
{
    internal interface IImportExportProgress
    {
        void UpdateProgress(string status_message, int status_value);
    }
}
