/*
 * Provides two zip resources for the support bundle. The first adds the whole log folder, turning
 * the "File" logger on for the copy if it was off and turning it off again afterwards. The second
 * writes a SupportBundleReport to a temporary file and stores it in the zip as Report.txt.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.IO.Compression;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Support;

public sealed class SupportBundleLogsResource : ISupportBundleResource
{
    private readonly EventLogManager _eventLogManager;
    private readonly ILogger _logger;

    public SupportBundleLogsResource(EventLogManager event_log_manager, ILogger logger)
    {
        _eventLogManager = event_log_manager ?? throw new ArgumentNullException(nameof(event_log_manager));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void AddTo(ZipArchive zip)
    {
        var was_enabled = _eventLogManager.GetLoggerEnabled("File");
        if (!was_enabled)
        {
            _eventLogManager.SetLoggerEnabled("File", true);
        }

        // The log folder is the directory part of the current log file path. If that directory
        // does not exist, only an informational message is logged.
        var log_path = Path.GetDirectoryName(ApplicationInstance.LogFilePath);
        if (Directory.Exists(log_path))
        {
            zip.AddFolder(log_path);
        }
        else
        {
            _logger.LogInformation("No log folder available to add to bundle");
        }

        if (!was_enabled)
        {
            _eventLogManager.SetLoggerEnabled("File", false);
        }
    }
}

public sealed class SupportBundleReportResource : ISupportBundleResource
{
    private readonly SupportBundleReport _bundleReport;

    public SupportBundleReportResource(SupportBundleReport bundle_report)
    {
        _bundleReport = bundle_report ?? throw new ArgumentNullException(nameof(bundle_report));
    }

    public void AddTo(ZipArchive zip)
    {
        // GetTempFileName creates an empty temporary file under a unique name. The finally block
        // deletes that file even if writing the report or adding it to the zip throws.
        var temp_file = Path.GetTempFileName();
        try
        {
            _bundleReport.WriteTo(temp_file);
            zip.AddFile(temp_file, "Report.txt");
        }
        finally
        {
            if (File.Exists(temp_file))
            {
                File.Delete(temp_file);
            }
        }
    }
}
