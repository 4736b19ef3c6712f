// Written for the build: a PDF page rendered to a PNG image in memory, which the split pre-processing
// stage reads for barcodes and separator pages.
using Aspose.Pdf.Devices;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

internal static class PageImageExtensions
{
    private const int Dpi = 150;

    public static MemoryStream ConvertToPNGMemoryStream(this Aspose.Pdf.Page page)
    {
        var png = new MemoryStream();
        new PngDevice(new Resolution(Dpi)).Process(page, png);
        png.Position = 0;
        return png;
    }
}
