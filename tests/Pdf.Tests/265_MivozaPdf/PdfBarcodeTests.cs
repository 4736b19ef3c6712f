using Mivoza.Pdf.Graphics;

namespace Pdf.Tests.MivozaPdf;

public class PdfBarcodeTests
{
    [Fact]
    public void Code_128C_data_with_the_FNC1_symbol_is_encoded()
    {
        var plain = new PdfCode128CBarcode("12345678");
        var withFnc1 = new PdfCode128CBarcode("ð12345678");

        // FNC1 adds one symbol of 11 modules to the bars.
        Assert.Equal(plain.Width + 11 * plain.XDimension, withFnc1.Width, 6);
    }

    [Fact]
    public void Code_32_always_encodes_six_symbols()
    {
        // 00000000 gives the value 0 and 99999999 a value above 32 to the fifth power; both
        // are six base-32 symbols, so both barcodes have the same width.
        Assert.Equal(new PdfCode32Barcode("00000000").Width, new PdfCode32Barcode("99999999").Width, 6);
    }
}
