/*
 * Builds a one-line, human-readable summary of a scan source's settings. Profile name, scanner
 * name, resolution, colour mode and paper size always appear; each other setting is added only
 * when its flag is set or its value is present. The parts are kept in a fixed order and joined
 * with "; ".
 */
using PriraTor.Configuration.Models;
using PriraTor.Documents;

namespace PriraTor.Core.Documents;

public class ScanSourceSummary
{
    public static string Generate(ScanSource scan_source)
    {
        // A null source gives an empty string rather than an exception.
        if (scan_source == null)
        {
            return string.Empty;
        }

        // Profile and scanner names are always added, as empty strings when null, so a source with
        // neither starts with "; ; ".
        var sb = new List<string>
        {
            scan_source.ProfileName ?? string.Empty,
            scan_source.ScannerName ?? string.Empty
        };
        if (!string.IsNullOrWhiteSpace(scan_source.SerialNumber))
        {
            sb.Add("S/N " + scan_source.SerialNumber);
        }

        sb.Add($"{scan_source.Resolution} DPI");
        if (scan_source.AutomaticDocumentFeeder)
        {
            sb.Add("ADF");
        }
        if (scan_source.Duplex)
        {
            sb.Add("Dplx");
        }
        if (scan_source.Landscape)
        {
            sb.Add("Land");
        }
        if (scan_source.ScanAhead)
        {
            sb.Add("SA");
        }
        if (scan_source.MemoryTransfer)
        {
            sb.Add("MT");
        }
        // Any colour mode other than GRAY or COLOUR is reported as BW.
        switch (scan_source.ColourType)
        {
            case ScanColourModes.GRAY:
                sb.Add("GS");
                break;
            case ScanColourModes.COLOUR:
                sb.Add("24C");
                break;
            default:
                sb.Add("BW");
                break;
        }
        // The comparison is exact and case-sensitive, so "custom" is printed as given.
        if (scan_source.PaperSize == "Custom")
        {
            sb.Add($"Cust H{scan_source.CustomHeight} W{scan_source.CustomWidth}");
        }
        else
        {
            sb.Add(scan_source.PaperSize ?? string.Empty);
        }
        if (scan_source.Negate)
        {
            sb.Add("Neg");
        }
        if (scan_source.Deskew)
        {
            sb.Add("Dskw");
        }
        if (scan_source.UseHalftone)
        {
            sb.Add("HT " + scan_source.Halftone);
        }
        if (scan_source.UseDropout)
        {
            sb.Add("DO " + scan_source.Dropout);
        }
        if (scan_source.HasBrightness)
        {
            sb.Add($"Br {scan_source.Brightness}");
        }
        if (scan_source.HasThreshold)
        {
            sb.Add($"Th {scan_source.Threshold}");
        }
        if (scan_source.HasContrast)
        {
            sb.Add($"Co {scan_source.Contrast}");
        }

        // For example, profile "P", scanner "S", 300 DPI, duplex, grey, paper "A4" and all other
        // flags off gives "P; S; 300 DPI; Dplx; GS; A4".
        return string.Join("; ", sb);
    }
}
