/*
 * Job button images; None is the default value zero and the rest run alphabetically, so inserting
 * a member in order renumbers every later one.
 */
using PriraTor.Core.Configuration;
using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
    internal enum JobButtonImages
    {
        None,
        AuditReport,
        Barcode,
        CommandLine,
        Commit,
        HotKeys,
        ImportFile,
        ImportFileFromEdrms,
        ImportFolder,
        ImportFolderFromEmail,
        KeptBatches,
        KfiLookup,
        LoadDirectory,
        OpenUrl,
        RunRoute,
        ScanBatch,
        UploadEdrms
    }
}
