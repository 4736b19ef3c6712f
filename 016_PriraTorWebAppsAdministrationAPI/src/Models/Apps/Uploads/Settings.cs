/*
 * Upload settings: paths for the audit log, sessions and completed uploads, plus restriction
 * switches for file types, count and size, each paired with its regex or limit value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads;

public class Settings
{
    public string? AuditLogFilePath { get; set; }
    public string? CompletedDirectory { get; set; }
    public string? SessionsDirectory { get; set; }
    public string? OutputFileName { get; set; }
    public bool RestrictFileTypes { get; set; }
    public string? RestrictFileTypesRegex { get; set; }
    public bool RestrictFileCount { get; set; }
    public long RestrictFileCountAmount { get; set; }
    public bool RestrictFileSize { get; set; }
    public long RestrictFileSizeAmount { get; set; }
    public string? OutputButtonText { get; set; }
}
