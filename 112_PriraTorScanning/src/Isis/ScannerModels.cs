namespace PriraTor.Scanning.Isis;

/// <summary>
/// List of scanners integrated with this driver (IScannerDriver does not use TWAIN). 
/// </summary>
/// <remarks>
/// Not supported: Canon DR-7080CZ,
///  Canon DR-4090U Series,
///  Canon DR-5010C,
///  Canon DR-9010C, Velneto i80 Series
/// </remarks>
internal enum ScannerModels
{
    /// <summary>
    /// Unknown is zero, so a default value reads as Unknown.
    /// </summary>
    Unknown = 0,
    CanonDrSeries = 1,
    ColortracCiSeries = 2,
    ColortracGxSeries = 3,
    FujitsuFiSeries = 4,
    HpScanJetSeries = 5,
    VelnetoISeries = 6
}
