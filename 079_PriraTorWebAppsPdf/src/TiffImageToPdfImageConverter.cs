/*
 * Turns the first frame of a TIFF stream into an image for embedding in a PDF. One-bit frames
 * become CCITT Group 4 TIFF, passed through unchanged when already compressed that way and
 * re-encoded otherwise. Deeper frames become JPEG or LZW TIFF, according to
 * ColourImageOptions.Format. Re-encoding writes the frame to a temporary file opened with
 * DeleteOnClose and wraps that stream in PdfTiffImage or PdfJpegImage.
 */
using Aspose.Imaging;
using Aspose.Imaging.FileFormats.Jpeg;
using Aspose.Imaging.FileFormats.Tiff;
using Aspose.Imaging.FileFormats.Tiff.Enums;
using Aspose.Imaging.ImageOptions;
using PriraTor.WebApps.Pdf.Imaging;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf.Graphics;
using AspoImage = Aspose.Imaging.Image;

namespace PriraTor.WebApps.Pdf;

/// <summary>
///     Convert TIFF images in a page as PDF-compatible images
/// </summary>
public class TiffImageToPdfImageConverter
{
    private readonly ColourImageOptions _colourImageOptions;
    private readonly ILogger            _logger;

    public TiffImageToPdfImageConverter(ColourImageOptions colourImageOptions, ILogger logger)
    {
        _logger             = logger;
        _colourImageOptions = colourImageOptions;
    }

    /// <summary>
    ///     Convert a TIFF page to a PDF-compatible image, while keeping compatibility with source TIFF image.
    /// </summary>
    /// <param name="tiffStream">The source page TIFF</param>
    /// <returns>The PDF-compatible image</returns>
    public PdfImage Convert(Stream tiffStream)
    {
        // Only Frames[0] is read and any further frames are ignored; the loaded image is disposed
        // when Convert returns.
        using var tiffImage = (TiffImage)AspoImage.Load(tiffStream);
        var       tiffFrame = tiffImage.Frames[0];

        if (tiffFrame.BitsPerPixel == 1)
        {
            if (tiffFrame.FrameOptions.Compression != TiffCompressions.CcittFax4)
                return convertToCcitt4TiffImage(tiffFrame);

            return passThroughAsTiffImage(tiffStream);
        }

        if (_colourImageOptions.Format == ColourImageFormats.Jpeg)
            return convertToJpegImage(tiffFrame);

        return convertToLzwTiffImage(tiffFrame);
    }

    private PdfTiffImage passThroughAsTiffImage(Stream tiffStream)
    {
        // The rewind is needed because Load has already read this stream; it is the caller's own
        // stream that gets passed on, not a temporary file.
        tiffStream.Position = 0;
        return new PdfTiffImage(tiffStream);
    }

    private PdfTiffImage convertToCcitt4TiffImage(TiffFrame tiffFrame)
    {
        // The using declaration disposes this stream when the method returns, and DeleteOnClose
        // then removes the temporary file.
        using var tempFileStream =
            new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096,
                           FileOptions.DeleteOnClose);

        _logger.LogDebug($"Using CCITT4 compression for bitonal image (was {tiffFrame.FrameOptions.Compression})");
        // The options are cloned so that only the copy gets the new compression, while the frame's
        // other TIFF settings carry over.
        var o = (TiffOptions)tiffFrame.FrameOptions.Clone();
        o.Compression = TiffCompressions.CcittFax4;
        tiffFrame.Save(tempFileStream, o);
        // Flushing and rewinding let the PDF image read the encoded data from its start.
        tempFileStream.Flush();
        tempFileStream.Position = 0;

        return new PdfTiffImage(tempFileStream);
    }

    private PdfTiffImage convertToLzwTiffImage(TiffFrame tiffFrame)
    {
        using var tempFileStream =
            new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096,
                           FileOptions.DeleteOnClose);

        _logger.LogDebug($"Using LZW compression for colour image (was {tiffFrame.FrameOptions.Compression})");
        var o = (TiffOptions)tiffFrame.FrameOptions.Clone();
        o.Compression = TiffCompressions.Lzw;
        o.RowsPerStrip = 0;
        tiffFrame.Save(tempFileStream, o);
        tempFileStream.Flush();
        tempFileStream.Position = 0;

        return new PdfTiffImage(tempFileStream);
    }

    private PdfImage convertToJpegImage(TiffFrame tiffFrame)
    {
        using var tempFileStream =
            new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096,
                           FileOptions.DeleteOnClose);

        _logger.LogDebug(
            $"Using JPEG compression for colour image (was {tiffFrame.FrameOptions.Compression})");
        // The resolution is copied from the TIFF frame in inches, so the JPEG keeps the source
        // dots per inch.
        var o = new JpegOptions
                {
                    ColorType           = JpegCompressionColorMode.YCbCr,
                    CompressionType     = JpegCompressionMode.Baseline,
                    Quality             = _colourImageOptions.JpegQuality,
                    ResolutionSettings = new ResolutionSetting(tiffFrame.FrameOptions.Xresolution.ValueD,
                                                               tiffFrame.FrameOptions.Yresolution.ValueD),
                    ResolutionUnit = ResolutionUnit.Inch
                };

        // Single-sample frames are converted to grayscale and written as grayscale JPEG instead of
        // YCbCr.
        if (tiffFrame.FrameOptions.SamplesPerPixel == 1)
        {
            tiffFrame.Grayscale();
            o.ColorType = JpegCompressionColorMode.Grayscale;
        }

        tiffFrame.Save(tempFileStream, o);
        tempFileStream.Flush();
        tempFileStream.Position = 0;

        return new PdfJpegImage(tempFileStream);
    }
}
