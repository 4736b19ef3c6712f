/*
 * Renders page 1 of an image file as a one-page PDF whose page size matches the image's physical
 * size, with an optional text layer. Render reads the image's pixel size and resolution and
 * creates the page. AddImageToPdfPage then picks a compression from the render options and
 * converts the image to a matching TIFF or JPEG file when needed before embedding it. If an
 * earlier step left words on the shared PdfPageInfo, they pass through font-size, translation and
 * smoothing stages and are written onto the same page. Failures are logged and returned as a
 * PageRenderResult carrying the exception, except the page-number check, which throws.
 */
using PriraTor.Core.Pdf;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.Pdf;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using ImageInfo = PriraTor.Images.ImageInfo;

namespace PriraTor.Core.Documents.Renderers.Pdfs;


public class ImageToPdfPageRenderer : IPageRenderStep
{
    /// <summary>
    /// TIFF tag number that TiffUsesIncompatibleRowsPerStrip searches for among the image's tags.
    /// </summary>
    private const int ROWS_PER_STRIP_TAG = 278;
    /// <summary>
    /// Tag value that forces a re-save. It is above the 16-bit range, so only a LONG-typed tag can
    /// ever equal it.
    /// </summary>
    private const long ROWS_PER_STRIP_DEFAULT = 0xffffffff;

    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    private readonly LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> _lazyImagXpress;
    private readonly string _targetPath;
    /// <summary>
    /// Shared with the OCR step built by the same factory call. Text stays null when no OCR step
    /// ran or it skipped the page.
    /// </summary>
    private readonly PdfPageInfo _pdfPageInfo;

    public ImageToPdfPageRenderer(
      Microsoft.Extensions.Logging.ILogger logger,
      string target_path,
      PdfPageInfo pdf_page_info,
      LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> lazy_imagxpress)
    {
        _logger = logger;
        _targetPath = target_path;
        _pdfPageInfo = pdf_page_info;
        _lazyImagXpress = lazy_imagxpress;
    }

    public PageRenderResult Render(
      PriraTor.Documents.Abstractions.IFilePageReference source_page,
      IPageRenderContext render_context)
    {
        // Thrown before the try block, so this escapes to the caller instead of becoming a
        // PageRenderResult.
        if (source_page.PageNumber != 1)
            throw new ArgumentException(
                $"Page number {source_page.PageNumber} is not valid - currently only page 1 is supported");

        try
        {
            // The document options are cast to PdfDocumentRenderOptions. Their page options feed a
            // convertor that supplies the spec version, output format, compression choices and
            // JPEG quality used below.
            var mivozaPdfPageRenderOptionsConvertor = new MivozaPdfPageRenderOptionsConvertor(
                (render_context.DocumentRenderOptions as PdfDocumentRenderOptions)!.PageRenderOptions);
            var pdfDocument =
                PdfFactory.CreateMivozaDocument(mivozaPdfPageRenderOptionsConvertor.SpecVersion, _logger);
            // Format is cleared to None, and fonts are embedded only when the requested output
            // format is plain Pdf.
            pdfDocument.Format = PriraTor.Pdf.PdfFormats.None;
            if (mivozaPdfPageRenderOptionsConvertor.PdfFormat == PriraTor.Pdf.PdfFormats.Pdf)
                pdfDocument.EmbedFonts = true;
            var imageInfo = PriraTor.Core.Images.ImageInfoQuery.GetImageInfo(source_page, _logger);
            // Page size is the image's physical size: pixels divided by dots per inch gives
            // inches, so 2550 px at 300 dpi is 8.5 in. That length is then converted to points
            // with the 72.0 factor passed here.
            var width = UnitConverter.InchesToPoints(imageInfo.ImageWidth / imageInfo.ResolutionX, 72.0);
            var height = UnitConverter.InchesToPoints(imageInfo.ImageHeight / imageInfo.ResolutionY, 72.0);
            var newPage = pdfDocument.Pages.Add(new PriraTor.Pdf.Toolkits.Mivoza.CreatePageOptions()
            {
                Size = new PdfSize(width, height), Units = PdfUnits.Points
            });

            // The using keeps the image stream open through text writing and saving, and disposes
            // it only when the block is left.
            using (var stream = AddImageToPdfPage(source_page, imageInfo, newPage,
                       mivozaPdfPageRenderOptionsConvertor, render_context))
            {
                // A null Text, null Words or an empty word array all skip the text layer and leave
                // an image-only page.
                if (_pdfPageInfo.Text?.Words?.Any() == true)
                {
                    // Order matters here. Zero font sizes are replaced first, then words are
                    // translated into PDF lines positioned using the image resolution. Font sizes
                    // are smoothed across those lines, and the result is written for the chosen
                    // PDF format.
                    var pdfWordPositionFromImageOcr =
                        new PdfWordPositionFromImageOcr(imageInfo.ResolutionX, imageInfo.ResolutionY);
                    var nonZeroFontSizesTransform = new EnsureNonZeroFontSizesTransform(_logger, imageInfo.ResolutionY);
                    var textToPdfTranslator = new RecognitionToPdfWordTranslator(pdfWordPositionFromImageOcr,
                        new PriraTor.Pdf.Toolkits.Mivoza.Text.PdfWordTranslatorFactory().Create(
                            mivozaPdfPageRenderOptionsConvertor.PdfFormat));
                    var fontSizeSmoother = new MivozaPdfFontSizeSmoother();
                    var pdfPageTextWriter = new PriraTor.Pdf.Toolkits.Mivoza.Text.PdfPageTextWriter(_logger, newPage);
                    var recognitionWordArray = nonZeroFontSizesTransform.Transform(_pdfPageInfo.Text.Words);
                    var pdfLineArray = textToPdfTranslator.Translate(recognitionWordArray);
                    var smooth = fontSizeSmoother.Smooth(pdfLineArray);
                    // A false return becomes an exception, which the outer catch turns into a
                    // failed PageRenderResult.
                    if (!pdfPageTextWriter.Write(mivozaPdfPageRenderOptionsConvertor.PdfFormat, smooth))
                        throw new Exception("Failed to write text to PDF page");
                }

                // Graphics are compressed and closed before the document is saved.
                newPage.CompressAndCloseGraphics();
                try
                {
                    // A failed save deletes the file at the target path before rethrowing, so the
                    // outer catch reports the error and no output file is left at that path.
                    pdfDocument.Save(_targetPath, null);
                    return render_context.RenderSuccess(_targetPath);
                }
                catch
                {
                    File.Delete(_targetPath);
                    throw;
                }
            }
        }
        catch (Exception ex)
        {
            // Every exception raised inside the try ends here, including a failed save or a failed
            // text write. It is logged and returned in the result rather than thrown.
            _logger.LogError("{ex}", ex);
            return new PageRenderResult
            {
                Exception = ex
            };
        }
    }

    /// <summary>
    /// Embeds the image over the whole page and returns the open stream it was read from. On
    /// success the caller owns the stream and disposes it. On failure the stream is disposed here
    /// before the exception is rethrown.
    /// </summary>
    private Stream AddImageToPdfPage(
      IFilePageReference source_page,
      ImageInfo image_info,
      PriraTor.Pdf.Toolkits.Mivoza.PdfPage pdf_page,
      MivozaPdfPageRenderOptionsConvertor render_options,
      IPageRenderContext render_context)
    {
        // Bitonal images use the bitonal compression setting and all others use the colour one.
        // The result selects one of three embedding paths below.
        var imageCompressions = image_info.IsBitonal
            ? render_options.ConvertBitonalCompression()
            : render_options.ConvertColourCompression();
        // The rectangle runs from the origin to the page's width and height, so the image fills
        // the page that was sized from its own dimensions.
        var rectangle = new PriraTor.Pdf.PdfRectangle(0.0, 0.0, pdf_page.Width, pdf_page.Height);
        Stream stream1 = null;
        try
        {
            switch (imageCompressions)
            {
                case MivozaImageCompressions.Ccitt4:
                {
                    // PageNumber - 1 gives a 0-based page index. A re-saved file is page 1, so its
                    // index is 0, while an untouched source keeps its own page number.
                    var page = ConvertImageToTiff(source_page, Drarivan.ImagXpressSdk.Compression.Group4, render_context);
                    stream1 = File.OpenRead(page.Path);
                    pdf_page.AddTiffGroup4Image(stream1, page.PageNumber - 1, rectangle);
                    break;
                }
                case MivozaImageCompressions.Deflate:
                {
                    var page = ConvertImageToTiff(source_page, Drarivan.ImagXpressSdk.Compression.Deflate, render_context);
                    stream1 = File.OpenRead(page.Path);
                    pdf_page.AddTiffDeflateImage(stream1, page.PageNumber - 1, rectangle);
                    break;
                }
                case MivozaImageCompressions.Jpeg:
                {
                    // JPEG output is always re-encoded, never passed through, at the quality the
                    // options give.
                    var reference = ConvertImageToJpeg(source_page, render_options.ConvertJpeqQuality(), render_context);
                    stream1 = File.OpenRead(reference.Path);
                    pdf_page.AddJpegImage(stream1, rectangle, true);
                    break;
                }
                // Any other compression value fails the render with NotSupportedException.
                default:
                    throw new NotSupportedException(
                        $"Image compression '{imageCompressions}' is not supported");
            }

            return stream1;
        }
        catch
        {
            stream1?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Returns the source page unchanged when it is already a TIFF with the requested compression
    /// and passes the rows-per-strip check. Otherwise it re-saves that page as a TIFF in a temp
    /// file path from the render context and returns page 1 of the new file.
    /// </summary>
    private PriraTor.Documents.Abstractions.IFilePageReference ConvertImageToTiff(
      PriraTor.Documents.Abstractions.IFilePageReference source_page,
      Drarivan.ImagXpressSdk.Compression compression,
      IPageRenderContext render_context)
    {
        using (var imageX =
               Drarivan.ImagXpressSdk.ImageX.FromFile(_lazyImagXpress.Value, source_page.Path, source_page.PageNumber))
        {
            if (imageX.Format == Drarivan.ImagXpressSdk.ImageXFormat.Tiff && imageX.Compression == compression &&
                !TiffUsesIncompatibleRowsPerStrip(imageX))
                return source_page;
            var tempFilePath = render_context.GenerateTempFilePath("tif");
            this._logger.LogInformation(
                "Saving image as TIF with {NewCompression} compression to '{Path:l}' (OldCompression = {OldCompression})",
                compression, tempFilePath, imageX.Compression);
            var saveOptions = new Drarivan.ImagXpressSdk.SaveOptions()
            {
                Format = Drarivan.ImagXpressSdk.ImageXFormat.Tiff,
                Tiff = {
                  Compression = compression
                }
            };
            imageX.Save(tempFilePath, saveOptions);
          return new PriraTor.Documents.Abstractions.FilePageReference(1, tempFilePath);
        }
    }

    /// <summary>
    /// Decodes the page to a bitmap and re-encodes it into a temp .jpg at the given quality,
    /// returning page 1 of that file. First throws if no installed encoder has the image/jpeg MIME
    /// type.
    /// </summary>
    private PriraTor.Documents.Abstractions.IFilePageReference ConvertImageToJpeg(
      PriraTor.Documents.Abstractions.IFilePageReference source_page,
      int quality_factory,
      IPageRenderContext render_context)
    {
        using (var imageX =
               Drarivan.ImagXpressSdk.ImageX.FromFile(
                   _lazyImagXpress.Value,
                   source_page.Path,
                   source_page.PageNumber)
              )
        {
            // Captured before conversion so the log can report the source compression.
            var compression = imageX.Compression;
            using (var image = imageX.ToBitmap(true))
            {
                var imageEncoder =
                    System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders()
                        .First(e => e.MimeType == "image/jpeg"
                        );

                var encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
                encoderParams.Param[0] = new System.Drawing.Imaging.EncoderParameter(
                    System.Drawing.Imaging.Encoder.Quality, (long) quality_factory);
                var tempFilePath = render_context.GenerateTempFilePath("jpg");
                _logger.LogInformation(
                    "Saving image as JPEG to '{Path:l}' with QualityFactor={QualityFactor} " +
                    "(OldCompression = {OldCompression}) for render page #{PageNumber}",
                    tempFilePath,
                    quality_factory,
                    compression,
                    render_context.PageIndex + 1
                );
                image.Save(tempFilePath, imageEncoder, encoderParams);
                return new PriraTor.Documents.Abstractions.FilePageReference(1, tempFilePath);
            }
        }
    }

    /// <summary>
    /// Only the first tag with this number is judged, using its first value when the tag is SHORT
    /// or LONG. Any other tag type, a missing tag, or an error while reading tags counts as
    /// compatible, which lets the source be embedded without re-saving.
    /// </summary>
    private bool TiffUsesIncompatibleRowsPerStrip(Drarivan.ImagXpressSdk.ImageX image)
    {
        try
        {
            foreach (Drarivan.ImagXpressSdk.ImageXTag tag in image.Tags)
            {
                if (tag.TagNumber == ROWS_PER_STRIP_TAG)
                {
                    long? rowsPerStrip;
                    switch (tag.TagType)
                    {
                        case Drarivan.ImagXpressSdk.TagTypes.tiffTTSHORT:
                            // A SHORT holds at most 65535, so this branch can never equal
                            // ROWS_PER_STRIP_DEFAULT.
                            rowsPerStrip = tag.GetTagUInt16()[0];
                            break;
                        case Drarivan.ImagXpressSdk.TagTypes.tiffTTLONG:
                            rowsPerStrip = tag.GetTagUInt32()[0];
                            break;
                        default:
                            rowsPerStrip = null;
                            break;
                    }

                    return rowsPerStrip.HasValue && rowsPerStrip.GetValueOrDefault() == ROWS_PER_STRIP_DEFAULT;
                }
            }

            return false;
        }
        catch (Exception ex)
        {
            // The error is only logged as a warning, and the result falls back to false.
            this._logger.LogWarning("Check TIFF RowsPerStrip tag failed. Error={ex}", ex);
            return false;
        }
    }
}
