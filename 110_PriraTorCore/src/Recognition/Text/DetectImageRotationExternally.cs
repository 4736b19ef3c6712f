using System.Diagnostics;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Core.Logging;
using PriraTor.IO;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Core.Recognition.Text;

/// <summary>
/// Sends rotation detection to a separate PriraTor.exe process, passing it a temporary TIFF plus
/// JSON settings and results files.
/// </summary>
internal class DetectImageRotationExternally(ILogger logger)
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Every failure, including a timeout, a non-zero exit or an unreadable result, is reported as
    /// zero rotation.
    /// </summary>
    public DegreesClockwise DetectRotation(ImagXpress imagxpress, ImageX image)
    {
        if (GetImageRotationExternally(image, out DegreesClockwise rotation))
            return rotation;
        return DegreesClockwise.Zero;
    }

    private bool GetImageRotationExternally(ImageX image, out DegreesClockwise rotation)
    {
        rotation = DegreesClockwise.Zero;

        try
        {
            _logger.LogInformation("Using large image rotation via OCR method");

            // The settings, results and log files all share the TIFF's temp name and differ only
            // in extension, so all can be found from one path.
            string tmp_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
            var settings = new CommandLineRotateOcrSettings
                           {
                               PageNumber = 1,
                               ImagePath = tmp_path,
                               ResultsPath = Path.ChangeExtension(tmp_path, "json")
                           };

            // OCR results log and settings
            var settings_file_path = Path.ChangeExtension(tmp_path, "settings");
            var log_file_path = Path.ChangeExtension(tmp_path, "log");

            try
            {
                // Save to a temporary path/filename that Drarivan Ocr will accept
                // Drarivan does not support TIFF LZW compression. The OCR software seems treats the image as a bad-TIFF if it has a header of II42
                // Instead, if the image is B&W, a compression type of Group4 is chosen, otherwise no compression is used.
                var save_options = new SaveOptions();
                // These compression options are passed to Save.
                if (image.BitsPerPixel == 1)
                    save_options.Tiff.Compression = Compression.Group4;
                else
                    save_options.Tiff.Compression = Compression.Uncompressed;
                image.Save(settings.ImagePath, save_options);

                var serializer = new JsonSerializer();
                serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
                serializer.NullValueHandling = NullValueHandling.Ignore;
                using (TextWriter tw = File.CreateText(settings_file_path))
                    serializer.Serialize(tw, settings);

                // start PriraTor.exe
                using (var process = new Process())
                {
                    process.StartInfo.FileName = PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "PriraTor.exe");
                    string debug_file_only = "";
                    if (OILogController.Instance.GetLoggerEnabled("File"))
                        debug_file_only = " -DebugFileOnly";
                    // The parent's instance number and file-only logging flag are passed on. The
                    // child writes its log to log_file_path, which is replayed below.
                    process.StartInfo.Arguments = $"-Instance {ApplicationInstance.ApplicationInfo.InstanceNumber}{debug_file_only} -ParentLog \"{log_file_path}\" -LargeRotateOcr \"{settings_file_path}\"";
                    process.EnableRaisingEvents = true;
                    process.Start();
                    // The wait has a 5 minute limit, after which the child is killed and rotation
                    // is reported as zero.
                    if (!process.WaitForExit(300000))    // 5 minutes (300,000 ms).
                    {
                        process.Kill();
                        _logger.LogWarning("Large image rotation via OCR timed out");
                        return false;
                    }
                    // The child's OcrFile returns false on error; a non-zero exit code is treated
                    // as failure, and the results file is not read.
                    if (process.ExitCode != 0)
                    {
                        _logger.LogWarning("Large image rotation via OCR failed with exit code {ExitCode}", process.ExitCode);
                        return false;
                    }
                }

                // Read the rotation from the results file the external process created
                using (TextReader tr = File.OpenText(settings.ResultsPath))
                {
                    var result = (ExternalRotateOcrResult)serializer.Deserialize(tr, typeof(ExternalRotateOcrResult))!;
                    rotation = new DegreesClockwise(Convert.ToInt32(result.Orientation));
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                // The temporary files are deleted whether the run succeeded or failed. The log is
                // replayed into this logger, prefixed with "> ", before its own deletion.
                FileDeleter.Instance.Delete(settings.ImagePath);
                FileDeleter.Instance.Delete(settings.ResultsPath);
                FileDeleter.Instance.Delete(settings_file_path);
                // A failure while replaying the log is caught here, so it cannot stop the log file
                // from being deleted.
                try
                {
                    if (File.Exists(log_file_path))
                        RawFileLogger.PlayBackLog(log_file_path, _logger, "> ");
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
                FileDeleter.Instance.Delete(log_file_path);
            }
            _logger.LogInformation("Large image rotation via OCR completed");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }
}
