// Written for the build (see IBarcodeGenerator.cs): encodes with the barcode library the web app uses elsewhere
// (Aspose.BarCode, here its stand-in over ZXing.Net).
using Aspose.BarCode.Generation;

namespace PriraTor.WebApps.Barcodes.Generation;

public class DefaultBarcodeGenerator : IBarcodeGenerator
{
    public void Generate(Stream target, string text, string barcodeType, int? dpi = null, int? columns = null)
    {
        var type = EncodeTypes.TryParse(barcodeType ?? string.Empty, out var parsed) && parsed is SymbologyEncodeType symbology
            ? symbology
            : EncodeTypes.Pdf417;
        var generator = new BarcodeGenerator(type) { CodeText = text ?? string.Empty };
        if (dpi is > 0) generator.Parameters.Resolution = dpi.Value;
        if (columns is > 0) generator.Parameters.Barcode.Pdf417.Columns = columns.Value;
        generator.Save(target, BarCodeImageFormat.Png);
    }
}
