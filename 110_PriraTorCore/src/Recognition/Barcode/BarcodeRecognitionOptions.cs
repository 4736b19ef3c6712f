/*
 * Holds the settings for one barcode recognition pass: which symbologies to read, how many
 * barcodes, image repair and scan distance.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeRecognitionOptions
{
    public BarcodeTypeFlags BarcodeTypes { get; set; }

    public int MaximumBarcodes { get; set; }

    public bool AutoRepairImage { get; set; }

    public bool AllowSourceImageModification { get; set; }

    public bool IgnoreMissingCode39StartStop { get; set; }

    public int ScanDistance {get;set;}

    /// <summary>
    /// Shallow copy, so a caller can change settings without altering the original.
    /// </summary>
    public BarcodeRecognitionOptions Clone() => (BarcodeRecognitionOptions)MemberwiseClone();
}
