/*
 * Names the two ways barcode data is encoded: a bare value or key-value pairs.
 */
namespace PriraTor.WebApps.Administration.Pages.Barcode
{
    public enum DataFormat
    {
        Value,
        KeyValuePair
    }
}
