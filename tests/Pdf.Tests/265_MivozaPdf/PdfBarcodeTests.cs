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

}
