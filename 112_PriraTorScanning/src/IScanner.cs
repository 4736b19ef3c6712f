using PriraTor.Configuration.Models;

namespace PriraTor.Scanning;

/// <summary>
/// Scanner Driver Interface
/// </summary>
/// <remarks>
/// Provides a standard interface for the application to communicate with the scanner.
/// </remarks>
public interface IScanner
{
    /// <summary>
    /// new_value turns debug logging to log_file_path on or off.
    /// </summary>
    void EnableDebugging(string log_file_path, bool new_value);
    
    string ScannerName { get; }

    /// <summary>
    /// This may return the scanner the driver uses by default rather than the selected one.
    /// </summary>
    string GetDefaultScannerName();

    /// <summary>
    /// Show the scanner selection dialog
    /// </summary>
    bool ShowSelectScannerDialog(ScanProfileConfiguration scan_profile, IWin32Window owner, out bool user_cancelled, out string error_message);

    /// <summary>
    /// Select the scanner by its friendly name
    /// </summary>
    /// <returns>True on success; otherwise false</returns>
    bool SelectScannerByName(string scanner_name, ScanProfileConfiguration current_scan_profile, out bool user_cancelled, out string error_message);

    /// <summary>
    /// Display the native scanner user interface and scan multiple sides, storing the images as individual files underneath the specified directory.
    /// </summary>
    /// <param name="target_folder">Folder where scanned files are to be stored in</param>
    /// <param name="scan_profile">Scan profile</param>
    /// <param name="scan_context">Scan context</param>
    /// <param name="pages_to_scan">Number of pages to scan</param>
    /// <param name="owner">Owner window</param>
    /// 
    /// <returns>Result of the scanned batch</returns>
    ScanBatchResult StartScanning(string target_folder, ScanProfileConfiguration scan_profile, IScanContext scan_context, int pages_to_scan, IWin32Window owner);

    /// <summary>
    /// Read advanced tag/capability values from the specified scanner
    /// </summary>
    /// <param name="scanner_details">A list of scanner capability name/value pairs and more scanner details</param>
    /// <param name="scan_profile"></param>
    bool ReadScannerCapabilities(ScanProfileConfiguration scan_profile, out ScannerDetails scanner_details);

    /// <summary>
    /// Declared here as well as on implementations so callers can release the driver through the
    /// interface.
    /// </summary>
    void Dispose();
}
