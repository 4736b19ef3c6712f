/*
 * Maps an ISIS driver name to a scanner model and per-model behaviour flags by testing the name
 * against a series of case-insensitive regular expressions. The constructor is private, so callers
 * get an instance only through Default or FromDriverName. Both start with the Unknown model and
 * both flags false, and only FromDriverName changes them.
 */
using System;
using System.Text.RegularExpressions;

using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Isis;

public enum ScannerModels
{
    Unknown = 0,
    HpScanJetSeries,
    VelnetoISeries,
    FujitsuFiSeries,
    CanonDrSeries,
    ColortracCiSeries, 
    ColortracGxSeries

}

internal class IsisScannerOverrides
{
    private IsisScannerOverrides() { }
    #region Overrides

    public ScannerModels ScannerModel { get; private set; }

    public bool IsHpScanJetSeries => ScannerModel == ScannerModels.HpScanJetSeries;

    public bool IsVelnetoISeries => ScannerModel == ScannerModels.VelnetoISeries;

    public bool IsFujitsuFiSeries => ScannerModel == ScannerModels.FujitsuFiSeries;

    public bool IsCanonDrSeries => ScannerModel == ScannerModels.CanonDrSeries; 

    public bool IsColortracCiSeries => ScannerModel == ScannerModels.ColortracCiSeries; 

    public bool IsColortracGxSeries => ScannerModel == ScannerModels.ColortracGxSeries;

    public bool RequiresScanSpeedFix { get; private set; }

    public bool UsesColourBrightnessAndContrast { get; private set; }
    
    #endregion

    #region Statics

    internal static IsisScannerOverrides Default
    {
        get
        {
            return new IsisScannerOverrides
            {
                ScannerModel = ScannerModels.Unknown
            };
        }
    }

    /// <summary>
    /// Every pattern is tested in turn with no early exit, so when a name matches more than one,
    /// the model from the later test replaces the earlier one.
    /// </summary>
    internal static IsisScannerOverrides FromDriverName(string driver_name, ILogger logger)
    {
        var overrides = new IsisScannerOverrides();
        overrides.ScannerModel = ScannerModels.Unknown;
        
        try
        {
            // HP Scanjet
            if (Regex.IsMatch(driver_name, @"HPN9120", RegexOptions.IgnoreCase))
            {
                // The HP and Fujitsu patterns are unanchored, so the code may appear anywhere in
                // the name; for example, "xHPN9120x" matches.
                overrides.ScannerModel = ScannerModels.HpScanJetSeries;
            }

            // Velneto i-Series
            if (Regex.IsMatch(driver_name, @"^eki(1405|1410|1420|1440|2800|2900|3200|4200|4x50|5200)", RegexOptions.IgnoreCase))
            {
                overrides.ScannerModel = ScannerModels.VelnetoISeries;
                // Only the 2900, 3200, 4200, 4x50 and 5200 models set this, so "eki1410" is
                // VelnetoISeries without separate colour brightness and contrast.
                overrides.UsesColourBrightnessAndContrast = Regex.IsMatch(driver_name, @"^eki(2900|3200|4200|4x50|5200)", RegexOptions.IgnoreCase);
            }

            // FUJITSU fi Series
            if (Regex.IsMatch(driver_name, @"fi6140|fi6670|fi6770", RegexOptions.IgnoreCase))
            {
                overrides.ScannerModel = ScannerModels.FujitsuFiSeries;
            }

            // Canon DR Series
            if (Regex.IsMatch(driver_name, @"^DR(G1100|G1130|M140|M160|\d{4}C)$", RegexOptions.IgnoreCase))
            {
                // The pattern is anchored at both ends: "DR6030C" matches through \d{4}C, while
                // "DR6030CX" and "DR603C" do not.
                overrides.ScannerModel = ScannerModels.CanonDrSeries;
            }

            // COLORTRAC CI Series
            if (Regex.IsMatch(driver_name, @"^ISISCI$", RegexOptions.IgnoreCase))
            {
                overrides.ScannerModel = ScannerModels.ColortracCiSeries;
                // Only the two Colortrac models set RequiresScanSpeedFix; every other model leaves
                // it false.
                overrides.RequiresScanSpeedFix = true;
            }

            // COLORTRAC GX Series
            if (Regex.IsMatch(driver_name, @"^ISISGX$", RegexOptions.IgnoreCase))
            {
                overrides.ScannerModel = ScannerModels.ColortracGxSeries;
                overrides.RequiresScanSpeedFix = true;
            }
        }
        catch (Exception e)
        {
            // A null driver_name makes the first Regex.IsMatch throw. The error is logged and the
            // object is still returned, here with Unknown and both flags false.
            logger.LogError("{ex}", e);
        }

        return overrides;
    }
    #endregion
}
