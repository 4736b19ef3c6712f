namespace PriraTor.Configuration.Models;

/// <summary>
/// Defines how barcode extraction are to be performed on the documents within a batch that have been scanned/imported.
/// </summary>
public record BarcodeSearchConfiguration
{
    /// <summary>
    /// Several barcode types may be combined, since this is a flags value.
    /// </summary>
    public required BarcodeTypeFlags BarcodeTypes { get; init; }
    public required int ScanDistance { get; init; }
    public required bool AutoRepairImage { get; init; }
    public required bool IgnoreMissingCode39StartStop { get; init; }
    public required BarcodeSearchLocations Location { get; init; }
    public required int MaximumLength { get; init; }
    public required int MinimumLength { get; init; }
    public required string StartsWith { get; init; }

    /// <summary>
    /// The check-digit value and weighting mask are both held as strings.
    /// </summary>
    public required string ModuloValue { get; init; }
    public required string ModuloWeightingMask { get; init; }

    public BarcodeSearchConfiguration()
    {
    }
}
