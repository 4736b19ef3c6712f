/*
 * Runs OCR in a child process of the application executable. The image is saved to a temp TIFF and
 * the options are written as JSON to a settings file. The executable is then started with
 * -LargeOcr pointing at that file and given five minutes, after which the words are read back from
 * a JSON results file. Timeouts, non-zero exit codes and exceptions all give null. In every case
 * the temp files are deleted, and the child's log is first replayed into this logger with a "> "
 * prefix.
 */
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

internal class OcrRecogniseTextExternally
{
    private readonly ILogger _logger;

    public OcrRecogniseTextExternally(ILogger logger)
    {
        _logger = logger;
    }

    public RecognitionWord[]? RecogniseText(ImageX image, OcrRecognitionOptions recognition_options)
    {
        try
        {
            _logger.LogInformation("Using large image OCR method");

            // All other paths derive from this one by changing the extension, so X.tif goes with
            // X.json, X.settings and X.log.
            var image_filename = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
            // The page number is 1 because a single image is saved to its own file.
            CommandLineOcrSettings command_line_options = new CommandLineOcrSettings
            {
                RecognitionOptions = recognition_options,
                PageNumber = 1,
                ImagePath = image_filename,
                ResultsPath = Path.ChangeExtension(image_filename, "json")
            };
            var settings_filename = Path.ChangeExtension(image_filename, "settings");

            var output_log_filename = Path.ChangeExtension(image_filename, "log");

            try
            {
                SaveOptions save_options = new SaveOptions();
                if (image.BitsPerPixel == 1)
                {
                    save_options.Tiff.Compression = Compression.Group4;
                }
                else
                {
                    save_options.Tiff.Compression = Compression.Lzw;
                }

                image.Save(command_line_options.ImagePath);
                // Null values are left out of the settings file, and the same serializer later
                // reads the results back.
                var serializer = new JsonSerializer { Formatting = Formatting.Indented, NullValueHandling = NullValueHandling.Ignore };
                using (TextWriter writer = File.CreateText(settings_filename))
                {
                    serializer.Serialize(writer, command_line_options);
                }

                using (var process = new System.Diagnostics.Process())
                {
                    process.StartInfo.FileName = PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "PriraTor.exe");

                    string additional_args = string.Empty;
                    // When the file logger is enabled, the child is asked for extra file-only
                    // debug logging.
                    if (OILogController.Instance.GetLoggerEnabled("File"))
                    {
                        additional_args = " -DebugFileOnly"; // Add extra logging
                    }
                    process.StartInfo.Arguments = $"-Instance {ApplicationInstance.ApplicationInfo.InstanceNumber}{additional_args} -ParentLog \"{output_log_filename}\" -LargeOcr \"{settings_filename}\"";
                    process.EnableRaisingEvents = true;
                    process.Start();

                    // The wait is 5*60*1000 = 300000 ms; on timeout the child is killed and no
                    // results are read.
                    if (!process.WaitForExit(5 * 60 * 1000))
                    {
                        process.Kill();
                        _logger.LogWarning("Large image OCR timed out");
                        return null;
                    }

                    // With a non-zero exit code the results file is never opened.
                    if (process.ExitCode != 0)
                    {
                        _logger.LogWarning($"Large image OCR failed with exit code {process.ExitCode}");
                        return null;
                    }
                }

                // A missing or unreadable results file throws here, and the catch below turns that
                // into null.
                using (TextReader reader = File.OpenText(command_line_options.ResultsPath))
                {
                    var results = (ExternalOcrResult)serializer.Deserialize(reader, typeof(ExternalOcrResult))!;
                    _logger.LogInformation("Large image OCR completed");
                    return results.Words;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return null;
            }
            finally
            {
                // The finally block also runs on the early timeout and exit-code returns inside
                // the process block.
                FileDeleter.Instance.Delete(command_line_options.ImagePath);
                FileDeleter.Instance.Delete(command_line_options.ResultsPath);
                FileDeleter.Instance.Delete(settings_filename);
                // Playback has its own try so that a failure there does not stop the log file from
                // being deleted.
                try
                {
                    if (File.Exists(output_log_filename))
                    {
                        RawFileLogger.PlayBackLog(output_log_filename, _logger, "> ");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
                FileDeleter.Instance.Delete(output_log_filename);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null;
        }
    }
}
