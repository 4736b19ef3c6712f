using System.Text;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Logging;

/// <summary>
/// Facility for logging Routing service audit entries.
/// </summary>
public class AuditLogger
{
    private const string LOG_FILE_NAME = "audit.log";
    private readonly ILogger _logger;

    private string BaseFolder { get; }
    private bool UseBarcodeFormatting { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="base_folder">The path of the folder where log entries will be appended to.</param>
    /// <param name="use_barcode_formatting">If true, logging entries will contain barcode information</param>
    /// <param name="logger">Logger facility.</param>
    public AuditLogger(string base_folder, bool use_barcode_formatting, ILogger logger)
    {
        BaseFolder = base_folder;
        UseBarcodeFormatting = use_barcode_formatting;
        _logger = logger;
    }

    /// <summary>
    /// Appends an audit log entry.
    /// </summary>
    /// <param name="entry">Entry data to be written.</param>
    public void Append(AuditLogEntry entry)
    {
        // Entry format: "file description (BT=type: BV=words) at timestamp Info: details", all on
        // one line.
        StringBuilder sb = new StringBuilder(entry.FileName);

        if (!String.IsNullOrEmpty(entry.Description))
        {
            // The trailing space plus the " (" that follows leave two spaces before the bracket
            // when a description is present.
            sb.Append($" {entry.Description.Trim()} ");
        }

        sb.Append(" (");

        // If we're using barcode formatting show the barcode type and value as separate columns
        if (UseBarcodeFormatting)
        {
            // A missing barcode is mapped to the -1 flag value so the name lookup still returns
            // text rather than failing on null.
            var barcodeType = entry.DocumentBarcode?.Type ?? (BarcodeTypeFlags)(-1);
            sb.Append($"BT={BarcodeRecognition.BarcodeNameFromType(barcodeType, _logger)}: BV=");
        }

        sb.Append(entry.MatchedWords);
        sb.Append($") at ");
        sb.Append(entry.Timestamp.ToString());

        // Append any additional details. Remove any newlines as we want to keep to a single line only.
        if (!String.IsNullOrEmpty(entry.AdditionalDetails))
        {
            sb.Append($" Info: ");
            // Only the platform newline is replaced, so a lone "\n" on Windows would still split
            // the entry across lines.
            sb.Append(entry.AdditionalDetails.Trim().Replace(System.Environment.NewLine, " "));
        }

        // Append the entry to the appropriate text file
        AppendText(entry.Timestamp, sb.ToString());
    }

    /// <summary>
    /// Appends the specified log entry to the archived log file, with the directory structure "YYYYMMDD" -> same day of the timestamp.
    /// </summary>
    /// <param name="timestamp">Timestamp of the log entry.</param>
    /// <param name="entry_text">Entry text to append.</param>
    private void AppendText(DateTime timestamp, string entry_text)
    {
        // Build the directory path based off the timestamp and create that path
        // if it doesn't exist.
        var dirPath = PathUtil.Combine(BaseFolder, timestamp.ToString("yyyyMMdd"));
        // The result is ignored; if creation failed, the append below throws to the caller.
        DirectoryUtil.Create(dirPath, _logger);

        // Build the file path
        var filePath = PathUtil.Combine(dirPath, LOG_FILE_NAME);

        // Append to file
        Encoding encoding = FileUtil.DetectEncodingOrDefault(filePath);
        // One file per calendar day of the entry's timestamp, e.g. base\20240131\audit.log, not
        // the day it is written.
        File.AppendAllLines(filePath, [entry_text], encoding);

        _logger.LogInformation(entry_text);
    }
}
