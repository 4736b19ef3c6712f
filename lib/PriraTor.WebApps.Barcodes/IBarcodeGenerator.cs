// Written for the build: the barcode apps (coversheet generator "BCG", custom barcode "CBG") that 089's
// BarcodesModule registers and its BCG and custom barcode controllers drive; no part ships them. Each barcode is a
// PNG image of the text in the symbology the page names.
namespace PriraTor.WebApps.Barcodes
{
    public interface IBarcodeGenerator
    {
        /// <summary>
        /// Writes the text as a PNG barcode of the named type (a name such as "QR", "Code128", "Pdf417"; an unknown
        /// or empty name gives Pdf417); dpi scales the modules, columns sets a PDF417 symbol's data columns.
        /// </summary>
        void Generate(Stream target, string text, string barcodeType, int? dpi = null, int? columns = null);
    }
}

// Imported by BarcodesModule; the apps' types stand in the namespaces below it.
namespace PriraTor.WebApps.Barcodes.Apps { }
