using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Scanning;

/// <summary>
/// Callback interface invoked as a scan is performed
/// </summary>
public interface IScanContext
{
    /// <summary>
    /// Returns the current application name
    /// </summary>
    string ApplicationName { get; }

    /// <summary>
    /// Duplex 'reverse side'-first, should the back image be flipped 180 degrees
    /// </summary>
    bool DuplexFlipRearPage { get; }

    /// <summary>
    /// Tracks the next unique pixel resolution
    /// </summary>
    int LastImageResolution { get; set; }

    /// <summary>
    /// Gets a value indicating whether the lossless compression is enabled
    /// </summary>
    bool UseLosslessCompression { get; }

    /// <summary>
    /// Create IScanImage instances
    /// </summary>
    IScannedImageFactory ImageFactory { get; }

    /// <summary>
    /// Called once per page as it arrives, so it runs during the scan and should return quickly.
    /// </summary>
    void PageScanned(ScannedPageInfo page_info);

    /// <summary>
    /// Write memory usage statistics to the trace
    /// </summary>
    void DebugMemoryUsage();

    /// <summary>
    /// Returns a path to a temp file that will be removed at the end of the current scan
    /// </summary>
    /// <param name="extension">File extension i.e. tiff</param>
    /// <returns>Path to temp file</returns>
    string GenerateTempFilePath(string extension);

    /// <summary>
    ///  Replaces placeholders within a string with corresponding values e.g. $DATE, $TIME...
    /// </summary>
    /// <param name="text">Text with placeholders</param>
    /// <returns>Text with replacement values</returns>
    [return: NotNullIfNotNull(nameof(text))]
    string ReplacePlaceholders(string text);
}
