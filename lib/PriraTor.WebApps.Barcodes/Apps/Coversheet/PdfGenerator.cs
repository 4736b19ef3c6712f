// Written for the build (see IBarcodeGenerator.cs): the coversheet PDF. The barcode images are laid out on A4
// pages, in the page's number of columns, each scaled to its column's width.
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PriraTor.WebApps.Barcodes.Apps.Coversheet;

/// <summary>
/// Lays out PNG barcode images on A4 pages in a grid and writes the PDF to the target stream.
/// </summary>
public class PdfGenerator
{
    private const double Margin = 36;

    /// <summary>
    /// A column count below 1 is raised to 1. Each image is scaled to fit its cell less 8 points
    /// but is never enlarged. A full row advances y by its tallest image plus 12 points. A new page
    /// starts when the next image would cross the bottom margin, unless y is still at the top
    /// margin, so an oversized image is still drawn. An empty list saves one blank page.
    /// </summary>
    public void Generate(Stream target, IReadOnlyList<byte[]> barcodes, int columns)
    {
        columns = Math.Max(1, columns);
        using var document = new PdfDocument();
        PdfPage? page = null;
        XGraphics? graphics = null;
        double y = 0, rowHeight = 0;
        var column = 0;
        try
        {
            foreach (var png in barcodes)
            {
                using var image = XImage.FromStream(new MemoryStream(png));
                if (page == null)
                {
                    page = document.AddPage();
                    page.Size = PdfSharp.PageSize.A4;
                    graphics = XGraphics.FromPdfPage(page);
                    y = Margin;
                }

                // A4 is about 595 points wide, so with two columns each cell is (595 - 72) / 2,
                // about 261 points.
                var cellWidth = (page.Width.Point - 2 * Margin) / columns;
                var width = Math.Min(cellWidth - 8, image.PointWidth);
                var height = image.PointHeight * width / image.PointWidth;
                if (y + height > page.Height.Point - Margin && y > Margin)
                {
                    graphics!.Dispose();
                    page = document.AddPage();
                    page.Size = PdfSharp.PageSize.A4;
                    graphics = XGraphics.FromPdfPage(page);
                    y = Margin;
                    column = 0;
                    rowHeight = 0;
                }

                graphics!.DrawImage(image, Margin + column * cellWidth, y, width, height);
                rowHeight = Math.Max(rowHeight, height);
                if (++column == columns)
                {
                    column = 0;
                    y += rowHeight + 12;
                    rowHeight = 0;
                }
            }
        }
        finally
        {
            // Disposing the graphics in finally releases the last page's drawing context even if
            // an image fails to load.
            graphics?.Dispose();
        }

        if (document.PageCount == 0) document.AddPage();
        document.Save(target, false);
    }
}
