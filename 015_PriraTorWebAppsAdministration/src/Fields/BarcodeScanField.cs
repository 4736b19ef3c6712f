/*
 * A barcode scan field, with its field type and scanned value.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class BarcodeScanField : Field
    {
        public FieldTypes FieldType { get; set; }
        public string FieldValue { get; set; }
    }
}
