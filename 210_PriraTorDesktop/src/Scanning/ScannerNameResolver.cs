/*
 * Sorts a scanner name into model families by the name format each driver type reports: TWAIN
 * names are matched by prefix or by pattern, ISIS names by short model-code patterns. The driver
 * type fixed at construction picks the rule, and any other type, including WIA, always yields
 * false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Desktop.Scanning;

internal sealed class ScannerNameResolver
{
    private readonly ScannerDriverTypes _driverType;
    private readonly ILogger _logger;

    public ScannerNameResolver(ScannerDriverTypes driver_type, ILogger logger)
    {
        _driverType = driver_type;
        _logger = logger;
    }

    /// <summary>
    /// Under ISIS the whole name must match, so 'DR1234C' matches, while 'DR-1234C' fails because
    /// the pattern allows no hyphen.
    /// </summary>
    public bool IsCanonDrSeries(string scanner_name)
    {
        switch (_driverType)
        {
            case ScannerDriverTypes.TWAIN:
                // Upper-casing the name makes this prefix test ignore case.
                return scanner_name.ToUpperInvariant().StartsWith("CANON DR-");
            case ScannerDriverTypes.ISIS:
                return RegexUtil.IsMatchNoThrow(scanner_name, "^DR(G1100|G1130|M140|M160|\\d{4}C)$", RegexOptions.IgnoreCase, _logger);
        }
        return false;
    }

    public bool IsFujitsuFiSeries(string scanner_name)
    {
        switch (_driverType)
        {
            case ScannerDriverTypes.TWAIN:
                // Needs a hyphen right after 'fi', and can match anywhere in the name.
                return RegexUtil.IsMatchNoThrow(scanner_name, "(Fujitsu|PaperStream IP) fi\\-", RegexOptions.IgnoreCase, _logger);
            case ScannerDriverTypes.ISIS:
                // Anchored only at the start, so 'fi1234' and longer names such as 'fi1234x' both
                // match.
                return RegexUtil.IsMatchNoThrow(scanner_name, @"^fi[0-9]{4}", RegexOptions.IgnoreCase, _logger);
        }
        return false;
    }

    /// <summary>
    /// True when either family check matches under this driver type.
    /// </summary>
    public bool IsVelnetoIorSSeries(string scanner_name)
    {
        return IsVelnetoISeries(scanner_name) || IsVelnetoSSeries(scanner_name);
    }

    public bool IsVelnetoISeries(string scanner_name)
    {
        switch (_driverType)
        {
            case ScannerDriverTypes.TWAIN:
                // Either of the two name prefixes is accepted, ignoring case.
                return scanner_name.StartsWith("Velneto Scanner: I", StringComparison.CurrentCultureIgnoreCase)
                    || scanner_name.StartsWith("Alaris Scanner: I", StringComparison.CurrentCultureIgnoreCase);
            case ScannerDriverTypes.ISIS:
                // Three or four digits must follow the prefix, so 'eki123' matches and 'eki12'
                // does not.
                return RegexUtil.IsMatchNoThrow(scanner_name, @"^eki[0-9]{3,4}", RegexOptions.IgnoreCase, _logger);
        }
        return false;
    }

    public bool IsVelnetoSSeries(string scanner_name)
    {
        switch (_driverType)
        {
            case ScannerDriverTypes.TWAIN:
                return scanner_name.StartsWith("Velneto Scanner: S", StringComparison.CurrentCultureIgnoreCase)
                    || scanner_name.StartsWith("Alaris Scanner: S", StringComparison.CurrentCultureIgnoreCase);
            case ScannerDriverTypes.ISIS:
                return RegexUtil.IsMatchNoThrow(scanner_name, @"^eks[0-9]{3,4}", RegexOptions.IgnoreCase, _logger);
        }
        return false;
    }
}
