namespace Pdf.Tests.MivozaPdfRendering;

public class PdfSoftMaskRenderingTests
{
    [Fact]
    public void A_luminosity_soft_mask_lets_paint_through_only_where_its_group_is_light()
    {
        // The mask group paints the left half of the page white and the right half black; a red
        // rectangle across both halves is drawn under it, a blue one after the state is restored.
        const string maskContent = "1 g 0 0 306 792 re f 0 g 306 0 306 792 re f";
        string extGState = "<< /Type /ExtGState /SMask << /Type /Mask /S /Luminosity /G 6 0 R >> >>";
        string group = "<< /Type /XObject /Subtype /Form /BBox [0 0 612 792] /Group << /S /Transparency /CS /DeviceGray >> " +
                       $"/Length {maskContent.Length} >>\nstream\n{maskContent}\nendstream";
        byte[] content = System.Text.Encoding.Latin1.GetBytes("q /GS1 gs 1 0 0 rg 100 392 400 100 re f Q 0 0 1 rg 100 100 400 50 re f");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /ExtGState << /GS1 5 0 R >> >>", extGState, group));

        Assert.Equal(new byte[] { 255, 0, 0 }, PdfImageRenderingTests.Pixel(surface, 200, 350));
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 400, 350));  // masked out
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 400, 600));  // the mask group itself is not painted
        Assert.Equal(new byte[] { 0, 0, 255 }, PdfImageRenderingTests.Pixel(surface, 400, 660));       // no mask after Q
    }
}
