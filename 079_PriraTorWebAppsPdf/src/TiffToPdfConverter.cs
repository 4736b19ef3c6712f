/*
 * Converts every frame of a multi-page TIFF into one page of a PDF that is written to the output
 * stream progressively: BeginSave comes before the loop, page.Save after each page and EndSave at
 * the end. Each frame is written to its own temporary file. Frames already compressed as CCITT
 * Group 4, JPEG 2000 or JPEG are saved as they are and wrapped in the matching PDF image type.
 * Other frames are re-encoded, one-bit frames as CCITT Group 4 and the rest as JPEG at quality 75.
 * Page size in points comes from the image's pixel size and the frame's resolution.
 */
using Aspose.Imaging;
using Aspose.Imaging.FileFormats.Jpeg;
using Aspose.Imaging.FileFormats.Tiff;
using Aspose.Imaging.FileFormats.Tiff.Enums;
using Aspose.Imaging.ImageOptions;
using PriraTor.WebApps.Pdf.Imaging;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Tiff;
using Dpi = PriraTor.WebApps.Imaging.Dpi;

namespace PriraTor.WebApps.Pdf;

public class TiffToPdfConverter
{
    private readonly ILogger _logger;

    /// <summary>
    /// The Aspose.Imaging license is set once, before the first converter is created or used.
    /// </summary>
    static TiffToPdfConverter()
    {
        Licensing.SetAsposeImagingLicense();
    }

    public TiffToPdfConverter(ILogger logger)
    {
        _logger = logger;
    }

    public void Convert(Stream sourceStream, Stream outputStream)
    {
        var document = new PdfFixedDocument();
        PdfProducer.UpdateProducerInformation(document);

        _logger.LogDebug("Begin saving PDF document to output stream");
        // BeginSave must come before the per-page page.Save calls, and EndSave must follow them.
        document.BeginSave(outputStream);

        using var tiffImage = (TiffImage)Aspose.Imaging.Image.Load(sourceStream);
        var       frameCount = 0;

        foreach (var tiffFrame in tiffImage.Frames)
        {
            _logger.LogInformation($"Loading TIFF frame {frameCount}");

            // Write the TIFF frame to a temporary stream
            using var tempFileStream =
                new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None,
                               4096,
                               FileOptions.DeleteOnClose);

            (var pdfImage, var resolution) = convertTiffFrameToPdfImage(tiffFrame, tempFileStream);

            _logger.LogDebug($"Appending PDF page from TIFF frame {frameCount}");
            // The page is sized so the image fills it at its native resolution; for example, 2480
            // pixels at 300 dpi gives 2480 / 300 × 72 = 595.2 points.
            var page = document.Pages.Add();
            page.Width = UnitConverter.ConvertPixelsToPoints(pdfImage.Width, resolution.Horizontal);
            page.Height = UnitConverter.ConvertPixelsToPoints(pdfImage.Height, resolution.Vertical);
            page.Graphics.DrawImage(pdfImage, 0, 0, page.Width, page.Height);

            // frameCount is zero-based, so the page number in this message adds one.
            _logger.LogDebug($"Saving PDF page {frameCount + 1} to output stream");
            // page.Save runs inside the iteration, before the using declaration disposes this
            // frame's temporary file and deletes it.
            page.Save();

            frameCount++;
        }

        _logger.LogDebug("End saving PDF document to output stream");
        document.EndSave();
    }

    private (PdfImage, Dpi) convertTiffFrameToPdfImage(TiffFrame tiffFrame, Stream outputStream)
    {
        var pageDpi = new Dpi(tiffFrame.HorizontalResolution, tiffFrame.VerticalResolution);

        try
        {
            // Only these three compressions are passed through; any other falls out of the switch
            // to the re-encode below.
            switch (tiffFrame.FrameOptions.Compression)
            {
                case TiffCompressions.CcittFax4:
                    tiffFrame.Save(outputStream);
                    outputStream.Flush();
                    outputStream.Position = 0;
                    return (new PdfTiffImage(outputStream), pageDpi);
                case TiffCompressions.Jp2000:
                    tiffFrame.Save(outputStream);
                    outputStream.Flush();
                    outputStream.Position = 0;
                    return (new PdfJpeg2000Image(outputStream), pageDpi);
                case TiffCompressions.Jpeg:
                    tiffFrame.Save(outputStream);
                    outputStream.Flush();
                    outputStream.Position = 0;
                    return (new PdfXLJpegImage(outputStream), pageDpi);
            }
        }
        catch (TiffDecodeException e)
        {
            // A frame that throws TiffDecodeException during the pass-through save is logged and
            // then re-encoded instead.
            _logger.LogWarning(e, e.ToString());
        }

        // If the pass-through save failed partway, the output stream may already hold some bytes,
        // so it is emptied before the re-encode starts.
        outputStream.SetLength(0);
        outputStream.Position = 0;
        // Unlike TiffImageToPdfImageConverter, every frame deeper than one bit becomes JPEG here,
        // with the quality fixed at 75.
        if (tiffFrame.BitsPerPixel == 1)
            return (convertToCcitt4TiffImage(tiffFrame, outputStream), pageDpi);

        return (convertToJpegImage(tiffFrame, outputStream), pageDpi);
    }

    private PdfImage convertToCcitt4TiffImage(TiffFrame tiffFrame, Stream outputStream)
    {
        // Cloning keeps the frame's other TIFF settings and changes only the compression; the
        // clone is disposed when the method returns.
        using var tiffOptions = (TiffOptions)tiffFrame.FrameOptions.Clone();
        tiffOptions.Compression = TiffCompressions.CcittFax4;

        _logger.LogDebug("Using CCITT4 compression for bitonal image (was {0})", tiffFrame.FrameOptions.Compression);

        tiffFrame.Save(outputStream, tiffOptions);

        outputStream.Flush();
        outputStream.Position = 0;

        return new PdfTiffImage(outputStream);
    }

    private PdfImage convertToJpegImage(TiffFrame tiffFrame, Stream outputStream)
    {
        using var jpegOptions = new JpegOptions
                                {
                                    ColorType           = JpegCompressionColorMode.YCbCr,
                                    CompressionType     = JpegCompressionMode.Baseline,
                                    Quality             = 75,
                                    ResolutionSettings = new ResolutionSetting(tiffFrame.HorizontalResolution,
                                                                               tiffFrame.VerticalResolution),
                                    ResolutionUnit = ResolutionUnit.Inch
                                };

        // Single-sample frames are converted to grayscale and saved as grayscale JPEG rather than
        // YCbCr.
        if (tiffFrame.FrameOptions.SamplesPerPixel == 1)
        {
            tiffFrame.Grayscale();
            jpegOptions.ColorType = JpegCompressionColorMode.Grayscale;
        }

        _logger.LogDebug("Using JPEG compression for colour image (was {0})", tiffFrame.FrameOptions.Compression);

        tiffFrame.Save(outputStream, jpegOptions);

        outputStream.Flush();
        // The rewind lets the PDF image read the encoded data from its start.
        outputStream.Position = 0;

        return new PdfJpegImage(outputStream);
    }
}
