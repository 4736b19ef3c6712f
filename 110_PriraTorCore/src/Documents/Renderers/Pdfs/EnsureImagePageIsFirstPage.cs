    /*
     * Makes the requested page the first page of a file. Page 1 passes through unchanged; any
     * other page is copied into a new temporary TIFF. ImagXpress makes the copy by inserting the
     * page into a one-pixel white LZW TIFF. If ImagXpress throws, System.Drawing re-saves the page
     * over that file instead. On any other failure the temporary file is deleted and the exception
     * is rethrown, while on success the file is kept for the result.
     */
    using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using System.Drawing;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class EnsureImagePageIsFirstPage : IPageRenderStep
{
    private readonly ILogger _logger;

    private readonly PriraTor.Primitives.LazyDisposable<ImagXpress> _lazyIX;

    internal EnsureImagePageIsFirstPage(PriraTor.Primitives.LazyDisposable<ImagXpress> lazy_ix, ILogger logger)
    {
        _lazyIX = lazy_ix;
        _logger = logger;
    }

    public PageRenderResult Render(PriraTor.Documents.Abstractions.IFilePageReference source_page, IPageRenderContext render_context)
    {
        if (source_page.PageNumber == 1)
        {
            return render_context.RenderSuccess(source_page);
        }

        string output_file_path = render_context.GenerateTempFilePath("tif");

        try
        {
            var save_ops = new SaveOptions()
            {
                Format = ImageXFormat.Tiff,
            };

            save_ops.Tiff.Compression = Compression.Lzw;
            save_ops.Tiff.MultiPage = false;

            // A blank 1x1 white single-page TIFF is written first, so InsertPages has an existing
            // target file into which it inserts the page at page 1.
            using (var ix = new ImageX(_lazyIX.Value, 1, 1, 1, Color.White))
            {
                ix.Save(output_file_path, save_ops);
            }

            try
            {
                ImageX.InsertPages(_lazyIX.Value, source_page.Path, source_page.PageNumber, 1, output_file_path, 1);
            }
            catch (ImageXException ix_exception)
            {
                _logger.LogDebug("Using alternate image extraction for page {page_number} of '{path:l}' after error - {message:l}",
                    source_page.PageNumber, source_page.Path, ix_exception.Message);

                ExtractSingleTiffPageByResavingImage(source_page, output_file_path);
            }

            return render_context.RenderSuccess(output_file_path, 1);
        }
        catch
        {
            PriraTor.Core.IO.FileDeleter.Instance.Delete(output_file_path);
            throw;
        }
    }

    private static void ExtractSingleTiffPageByResavingImage(PriraTor.Documents.Abstractions.IFilePageReference source_page, string target_file_path)
    {
        using Image image = Image.FromFile(source_page.Path);
        // SelectActiveFrame takes a zero-based frame index, so page 3 of the source is frame 2.
        image.SelectActiveFrame(global::System.Drawing.Imaging.FrameDimension.Page, source_page.PageNumber - 1);
        image.Save(target_file_path);
    }
}
