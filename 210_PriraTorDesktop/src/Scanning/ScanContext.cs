/*
 * Gives scanning code the services and settings it needs for a scan. These include the application
 * name, per-scan flags, the image factory, temporary file paths and placeholder replacement. It
 * forwards each scanned page into a channel that is read on the consumer side.
 */
using System.Threading.Channels;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Scanning;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Scanning;

internal class ScanContext : IScanContext
{
    private readonly ReplacePlaceholdersDelegate _replacePlaceholdersCallback;
    private readonly Core.Abstractions.IMemoryServices _memoryServices;
    private readonly ILogger _logger;
    private readonly ChannelWriter<ScannedPageInfo> _channelWriter;

    public ScanContext(Core.Common.AppContext app_context,
                       ReplacePlaceholdersDelegate replace_placeholders,
                       Core.Abstractions.IMemoryServices memory_services,
                       ILogger logger,
                       IScannedImageFactory image_factory,
                       ChannelWriter<ScannedPageInfo> channel_writer)
    {
        _logger = logger;
        // Placeholder replacement and the image factory are required and fail fast here. The
        // memory services, logger and channel writer are stored without checks.
        _replacePlaceholdersCallback = replace_placeholders ?? throw new ArgumentNullException(nameof(replace_placeholders));
        _memoryServices = memory_services;
        ImageFactory = image_factory ?? throw new ArgumentNullException(nameof(image_factory));
        _channelWriter = channel_writer;
    }

    public string ApplicationName => ApplicationInstance.ApplicationInfo.ApplicationName;

    /// <summary>
    /// The flag and resolution properties are plain mutable state that the scanning code reads and
    /// writes during a scan.
    /// </summary>
    public bool DuplexFlipRearPage { get; set; }

    public int LastImageResolution { get; set; }

    public bool UseLosslessCompression { get; set; }

    public IScannedImageFactory ImageFactory { get; }

    /// <summary>
    /// TryWrite does not wait; its result is ignored, so a page written to a full bounded channel
    /// or a completed channel is not delivered and no error is raised.
    /// </summary>
    public void PageScanned(ScannedPageInfo page_info) => _channelWriter.TryWrite(page_info);

    public void DebugMemoryUsage() => _memoryServices.LogDiagnostics();

    /// <summary>
    /// Temporary files go to the application temp folder, the same helper the QA relay uses.
    /// </summary>
    public string GenerateTempFilePath(string extension) => FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(extension, _logger);

    public string ReplacePlaceholders(string text) => _replacePlaceholdersCallback(text);
}
