/*
 * Says which barcode is meant: the batch header barcode or one of two document barcodes.
 */
namespace PriraTor.Core.Jobs.ViewManagers
{
    public enum JobBarcodeTypes
    {
        BatchHeaderBarcode,
        DocumentBarcode1,
        DocumentBarcode2
    }
}
