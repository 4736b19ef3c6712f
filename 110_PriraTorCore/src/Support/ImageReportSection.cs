/*
 * Builds the Image Details section for one page of a batch. It records the file name and size,
 * page position, batch source, bit depth, pixel dimensions, DPI, and print size in both
 * centimetres and inches. When the image info is the ImageXInfo subtype, it also adds readable
 * format and compression labels. Each enum-to-text helper has a fallback label for values it does
 * not list.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common.Notifications;
using PriraTor.Documents;
using PriraTor.Drawing;
using PriraTor.Environment;
using PriraTor.Images.Drarivan;
using PriraTor.IO;

namespace PriraTor.Core.Support;

public class ImageReportSection : IBundleReportSection
{
    public ImageReportSection(string file_path, PriraTor.Images.ImageInfo image_info, int batch_page_index, int batch_page_count, BatchSources batch_source)
    {
        Name = "Image Details";
        var vales = new List<(string, string)>()
        {
            ("File name", file_path ?? string.Empty),
            ("File size", ByteFormatter.FormatValue(FileUtil.GetFileSize(file_path).GetValueOrDefault()) ?? ""),
            ("Page", (batch_page_index + 1).ToString()),
            ("Page Count", batch_page_count.ToString()),
            ("Source", BatchSourceName(batch_source)),
            ("BPP", image_info.ImageBPP.ToString()),
            ("Height", $"{image_info.ImageHeight} pixels"),
            ("Width", $"{image_info.ImageWidth} pixels"),
            ("DPI (X)", image_info.ResolutionX.ToString()),
            ("DPI (Y)", image_info.ResolutionY.ToString()),
            ("Print Height", $"{UnitConverter.InchesToCentimetres(image_info.ImageHeightInches):0.0#} cms; {image_info.ImageHeightInches:0.0#} inches"),
            ("Print Width", $"{UnitConverter.InchesToCentimetres(image_info.ImageWidthInches):0.0#} cms; {image_info.ImageWidthInches:0.0#} inches")
        };

        // Only the ImageXInfo subtype carries format and compression, so other image info types
        // simply omit those two rows.
        if (image_info is ImageXInfo imagex_info)
        {
            vales.Add(("Format", FormatImageFormat(imagex_info.ImageFormat)));
            vales.Add(("Compression", FormatImageCompression(imagex_info.Compression)));
        }

        Items = vales;
    }

    public string Name { get; }

    public IReadOnlyList<(string, string)> Items { get; }

    /// <summary>
    /// WorkflowTask is labelled "Scanner". Any value other than the four listed cases, including an
    /// undefined cast value, yields "(out of range)".
    /// </summary>
    private static string BatchSourceName(BatchSources batch_source)
    {
        switch (batch_source)
        {
            case BatchSources.None:
                return "(undefined)";
            case BatchSources.WorkflowTask:
                return "Scanner";
            case BatchSources.NewImportFile:
                return "Import File";
            case BatchSources.NewImportFolder:
                return "Import Folder";
        }

        return "(out of range)";
    }

    /// <summary>
    /// An unlisted value falls through to a label built from the enum's ToString. That is the
    /// member name when it is defined, or the number otherwise, for example "(unknown format -
    /// 99)".
    /// </summary>
    private static string FormatImageFormat(ImageXFormat image_format)
    {
        switch (image_format)
        {
            case ImageXFormat.Invalid:
                return "Unknown Format";
            case ImageXFormat.Bmp:
                return "Bmp (bitmap) Format";
            case ImageXFormat.Tiff:
                return "Tiff Format";
            case ImageXFormat.Jpeg:
                return "Jpeg Format";
            case ImageXFormat.Exif:
                return "Exif Format";
            case ImageXFormat.Modca:
                return "Modca Format";
            case ImageXFormat.Cals:
                return "Cals Format";
            case ImageXFormat.JpegLossless:
                return "Lossless Jpeg Format";
            case ImageXFormat.JpegLs:
                return "Jpeg-LS Format";
            case ImageXFormat.Pic:
                return "Pic Format";
            case ImageXFormat.Epic:
                return "Epic Format";
            case ImageXFormat.Gif:
                return "Gif Format";
            case ImageXFormat.Png:
                return "Png Format";
            case ImageXFormat.Targa:
                return "Targa Format";
            case ImageXFormat.Pcx:
                return "Pcx (ZSoft) Format";
            case ImageXFormat.Dcx:
                return "Dcx Format";
            case ImageXFormat.Dib:
                return "Dib Format";
            case ImageXFormat.Wmf:
                return "Wmf Format";
            case ImageXFormat.Emf:
                return "Emf Format";
            case ImageXFormat.Jpeg2000:
                return "Jpeg2000 Format";
            case ImageXFormat.Jpeg2000Headless:
                return "Jpeg2000 Headless Format";
            case ImageXFormat.WirelessBitmap:
                return "Wireless Bmp Format";
            case ImageXFormat.Ico:
                return "Ico Format";
            case ImageXFormat.Ppm:
                return "Ppm Format";
            case ImageXFormat.Pgm:
                return "Pgm Format";
            case ImageXFormat.Pbm:
                return "Pbm Format";
            case ImageXFormat.Wsq:
                return "Wsq Format";
            case ImageXFormat.Raw:
                return "Raw Format";
            case ImageXFormat.Jbig2:
                return "Jbig2 Format";
            case ImageXFormat.CameraRaw:
                return "Camera Raw Format";
            case ImageXFormat.Cad:
                return "Cad Format";
            case ImageXFormat.Ioca:
                return "Ioca Format";
            case ImageXFormat.JEDMICS_C4:
                return "JEDMICS C4 Format";
            case ImageXFormat.JpegXR:
                return "Jpeg-XR Format";
        }

        return "(unknown format - " + image_format + ")";
    }

    /// <summary>
    /// Jpeg and JpegNew are told apart as legacy and current JPEG compression. Unlisted values fall
    /// back to the enum's ToString text in the same way as the format helper.
    /// </summary>
    private static string FormatImageCompression(Compression compression)
    {
        switch (compression)
        {
            case Compression.Invalid:
                return "Unknown Compression";
            case Compression.Native:
                return "Native/No Compression";
            case Compression.Rle:
                return "Rle Compression";
            case Compression.Lzw:
                return "Lzw Compression";
            case Compression.PackBits:
                return "Pack Bits Compression";
            case Compression.Deflate:
                return "Deflate Compression";
            case Compression.Group3Fax1D:
                return "Group3 Fax 1D Compression";
            case Compression.Group3Fax2D:
                return "Group3 Fax 2D Compression";
            case Compression.Group4:
                return "Group4 Compression";
            case Compression.Jpeg:
                return "Jpeg (legacy) Compression";
            case Compression.JpegNew:
                return "Jpeg Compression";
            case Compression.Jbig2:
                return "Jbig2 Compression";
            case Compression.Jpeg2000:
                return "Jpeg 2000";
        }

        return "(unknown compression - " + compression + ")";
    }

}
