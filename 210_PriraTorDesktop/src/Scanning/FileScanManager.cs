using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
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
    /// <summary>
    /// The scanner's info of each page, in the image's frame order.
    /// </summary>
    public IReadOnlyList<ScannedPageInfo> PageInfos { get; init; } = [];
}

/// <summary>
/// Scans the pages to scan the job flow asks for as the shipped ScanningUtil.StartScanning does
/// (TWAIN, ISIS or WIA as the scan profile says) into a temporary folder and hands them back as one
/// multi-frame image; further scans come from the job flow (auto append).
/// </summary>
internal static class FileScanManager
{
    public static async Task<FileScanResult> StartScanning(IWin32Window? owner,
                                                           ScanProfileConfiguration scan_profile,
                                                           JobConfiguration job_configuration,
                                                           int pages_to_scan,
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
            // The shipped scan loop, for the pages the scan request asks for (0: all); more scans come from the job flow's auto append.
            var scan = await ScanningUtil.StartScanning(target_folder, scan_profile, pages_to_scan, false, job_configuration,
                                                        text => placeholder_replacer.Replace(text), app_context, NoScanView.Instance, NoScanView.Instance,
                                                        new NullItemProgressFactory(logger), owner!, logger);
            // A cancelled scan has its scan source; a scan that failed (its error logged) has none and is shown
            // to the operator as a scanner problem.
            if (!scan.Succeeded)
            {
                return scan.ScanSource is null ? new FileScanResult { Success = false } : new FileScanResult { Success = true, ScanCancelled = true };
            }

            var pages = scan.Pages.Where(p => File.Exists(p.Info.Location)).ToList();
            if (pages.Count == 0)
            {
                return new FileScanResult { Success = false };
            }

            // Every scanned page becomes a frame of one TIFF in memory (so the temporary folder can be deleted).
            var tiff = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Tiff.Guid);
            var frames = new MemoryStream();
            using (var first = Image.FromStream(new MemoryStream(File.ReadAllBytes(pages[0].Info.Location))))
            {
                using var save = new EncoderParameters(1);
                save.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                first.Save(frames, tiff, save);
                save.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                foreach (var page in pages.Skip(1))
                {
                    using var next = Image.FromStream(new MemoryStream(File.ReadAllBytes(page.Info.Location)));
                    first.SaveAdd(next, save);
                }
                save.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                first.SaveAdd(save);
            }
            frames.Position = 0;

            return new FileScanResult
            {
                Success = true,
                ResultImage = new Bitmap(frames),
                ScanSource = scan.ScanSource,
                PageInfos = pages.Select(page => page.Info).ToList(),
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
