using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Scanning;
using PriraTor.Scanning.Twain;

namespace PriraTor.Desktop.Scanning;

/// <summary>
/// The ref forms the scanner manager and the custom capabilities form call: the scanners hand their results
/// back through out parameters, which are written to the caller's variables as they are.
/// </summary>
internal static class ScannerCallerForms
{
    public static bool ReadScannerCapabilities(this IScanner scanner, ScanProfileConfiguration scan_profile, ref ScannerDetails scanner_details)
    {
        var result = scanner.ReadScannerCapabilities(scan_profile, out var details);
        scanner_details = details;
        return result;
    }

    public static bool ShowSelectScannerDialog(this IScanner scanner, ScanProfileConfiguration scan_profile, IWin32Window owner, ref bool user_cancelled, ref string error_message)
    {
        var result = scanner.ShowSelectScannerDialog(scan_profile, owner, out var cancelled, out var message);
        user_cancelled = cancelled;
        error_message = message;
        return result;
    }

    public static bool GetCustomDsData(this TwainScanner scanner, ref CapabilityValues dsdata_values)
    {
        var result = scanner.GetCustomDsData(out var values);
        dsdata_values = values;
        return result;
    }
}
