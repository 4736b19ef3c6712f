using System.Drawing;
using System.IO;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Scanning;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Scanning;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Platform;

/// <summary>
/// What one scan for the job flow gave: the scanned image (null when nothing came back), whether
/// the operator cancelled, and the scan's settings for the batch.
/// </summary>
internal sealed class FileScanResult
{
    public bool Success { get; init; }
    public bool ScanCancelled { get; init; }
    public Bitmap? ResultImage { get; init; }
    public ScanSource? ScanSource { get; init; }
    public DocumentDetectionMethods DocumentDetectionMethods { get; init; }
    /// <summary>
    /// The form fields read from a demarcation sheet; null when the scan held none.
    /// </summary>
    public IReadOnlyDictionary<string, string>? DemarcationSheetInfo { get; init; }
    public bool DemarcationSheetCancel { get; init; }
    public bool DemarcationSheetReScan { get; init; }
    /// <summary>
    /// Texts of the transform events the scan raised, placeholders not yet expanded.
    /// </summary>
    public IReadOnlyList<string> TransformEvents { get; init; } = [];
}

/// <summary>
/// Scans one page for the job flow through the scanner manager (TWAIN, ISIS or WIA as the scan
/// profile says) into a temporary file and hands it back as an image. The flow takes a single
/// image per scan; further pages come from further scans (auto append).
/// </summary>
internal static class FileScanManager
{
    public static async Task<FileScanResult> StartScanning(IWin32Window? owner,
                                                           ScanProfileConfiguration scan_profile,
                                                           JobConfiguration job_configuration,
                                                           PlaceholderReplacer placeholder_replacer,
                                                           AppContext app_context,
                                                           bool auto_sharpness_allowed,
                                                           ILogger logger)
    {
        if (!ScanningUtil.ScannerIsSelected(scan_profile.Scanner) && !app_context.AppConfig.UseDefaultScanner)
        {
            logger.LogWarning("Unable to start scanning, job '{Job}' has no scanner configured", job_configuration.Name);
            return new FileScanResult { Success = false };
        }

        logger.LogInformation("Scan job '{Job}' using scan profile '{Profile}' (auto sharpness {Allowed})",
                              job_configuration.Name, scan_profile.Name, auto_sharpness_allowed ? "allowed" : "not allowed");

        var target_folder = PathUtil.Combine(PriraTor.Core.Common.ApplicationInstance.TempFolder, "scan", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(target_folder);
        try
        {
            var enhancement_profile = JobUtil.GetSelectedEnhancementProfile(job_configuration, DocumentSources.Scanner, logger)
                                      ?? NoEnhanceProfileConfiguration.Create();
            var scan_batch_result = await ScannerManager.Instance.StartScanning(target_folder,
                                                                                job_configuration,
                                                                                scan_profile,
                                                                                enhancement_profile,
                                                                                text => placeholder_replacer.Replace(text),
                                                                                1,
                                                                                app_context,
                                                                                NoScanView.Instance,
                                                                                NoScanView.Instance,
                                                                                owner!);

            if (scan_batch_result.Result == ScannerResult.Cancelled)
            {
                return new FileScanResult { Success = true, ScanCancelled = true };
            }

            var page = scan_batch_result.Pages.FirstOrDefault(p => File.Exists(p.Info.Location));
            if (page is null)
            {
                return new FileScanResult { Success = false };
            }

            var scan_source = ScanSourceMapper.Map(scan_profile);
            if (scan_batch_result.ScannerInfo != null)
            {
                scan_source.SerialNumber = scan_batch_result.ScannerInfo.SerialNumber;
            }

            // Read through a copy in memory so the temporary folder can be deleted.
            using var file_image = Image.FromStream(new MemoryStream(File.ReadAllBytes(page.Info.Location)));
            return new FileScanResult
            {
                Success = true,
                ResultImage = new Bitmap(file_image),
                ScanSource = scan_source,
                DocumentDetectionMethods = job_configuration.DocumentDetectionMethods,
            };
        }
        finally
        {
            if (scan_profile.UseISISNetworkServer)
            {
                ScannerManager.Instance.UnloadAllScannerInterfaces();
            }
            try
            {
                Directory.Delete(target_folder, true);
            }
            catch (IOException ex)
            {
                logger.LogWarning("Could not delete the scan folder '{Folder}': {Message}", target_folder, ex.Message);
            }
        }
    }

    /// <summary>
    /// The file scan shows no pages while they arrive; the batch view is refreshed once the scan
    /// has been imported.
    /// </summary>
    private sealed class NoScanView : IScanViewManager, IScannerSelectionViewManager
    {
        public static readonly NoScanView Instance = new();
        public void ScanStarted() { }
        public void PageScanned(int page_number, IFilePageReference page_reference) { }
        public void ScanCompleted() { }
        public void ScannerSelected(string scanner_name) { }
        public void ScannerUnselected() { }
    }
}
