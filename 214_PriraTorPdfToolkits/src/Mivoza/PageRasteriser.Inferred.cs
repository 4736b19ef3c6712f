// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace PriraTor.Pdf.Toolkits.Mivoza
{
    partial class PageRasteriser
    {
        global::System.Drawing.Size global::PriraTor.Pdf.Toolkits.Mivoza.IRasterisePage.RasteriseToTiff(global::System.IO.Stream @stream, global::PriraTor.Pdf.Toolkits.Mivoza.RasteriseOptions @options) => RasteriseToTiff(@stream, @options);
    }
}
