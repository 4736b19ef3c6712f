/*
 * Identifies scanner product families by a small integer, grouped under manufacturer headings,
 * with zero kept for a model that is not recognised.
 */
namespace PriraTor.Scanning.Twain;

internal enum ScannerModels
{
    /// <summary>
    /// Zero is the enum's default value, so an unset field reads as Unknown.
    /// </summary>
    Unknown = 0,

    // Avision
    AvisionAvSeries = 1,

    // Brother
    BrotherAdsSeries = 2,
    BrotherPdsSeries = 3,

    // Canon
    CanonDrSeries = 4,

    // Epson
    EpsonGt50Series = 5,
    EpsonDs5500Series = 6,
    EpsonDs50000Series = 7,

    // Fujitsu
    FujitsuFiSeriesLegacy = 8,
    FujitsuFiSeriesPaperStreamIp = 9,

    // HP
    HpScanJetSeries = 10,

    // Velneto
    VelnetoISeries = 11,
    VelnetoI200Series = 12,
    VelnetoI600Series = 13,

    // Panasonic
    PanasonicKvSeries = 14,

    // Ricoh
    RicohTypeSeries = 15,
    RicohIsSeries = 16,

    // Xerox
    XeroxDocuMate = 17
}
