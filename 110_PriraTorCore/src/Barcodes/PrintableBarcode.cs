/*
 * Describes one barcode kind offered for printing, pairing PrintableBarcodeType with the SDK type;
 * every property must be set at creation and is fixed after that.
 */
namespace PriraTor.Core.Barcodes
{
    public class PrintableBarcode
    {
        public required PrintableBarcodeType Type { get; init; }
        public required string Description { get; init; }
        public required string Name { get; init; }
        public required Drarivan.BarcodeXpressSdk.BarcodeType PegasusType { get; init; }
        public required string ValidationString { get; init; }
        public required string AllowedCharacters { get; init; }
    }
}
