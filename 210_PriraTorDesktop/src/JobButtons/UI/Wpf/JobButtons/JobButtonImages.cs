/*
 * Names the built-in images a job button can show; None is the default value, zero.
 */
namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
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
