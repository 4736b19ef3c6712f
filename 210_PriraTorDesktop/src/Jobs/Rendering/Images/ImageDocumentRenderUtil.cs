/*
 * Builds image render and save settings from a job's configuration, and maps file extensions to
 * ImageXFormat values. ImageSaveOptionsFromJob gathers the bitonal, grayscale and colour save
 * settings. The bitonal and grayscale builders each start from a fresh result of
 * ColourSaveOptionsFromJob and then adjust it, so the format-specific compression and quality
 * choices live in one place. The render option builders set the minimum and maximum resolution to
 * the same job density, so the allowed range holds exactly one value per axis.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Pdf;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;

namespace PriraTor.Desktop.Jobs.Rendering.Images
{
    internal static class ImageDocumentRenderUtil
    {
        /// <summary>
        /// Both limits take the job's horizontal and vertical output density. For example,
        /// OutputDensityH 300 and OutputDensityV 200 give a range of exactly 300 x 200 dpi.
        /// </summary>
        public static RenderImageToImageOptions RenderImageToImageOptionsFromJob(JobConfiguration job)
        {
            var options = new RenderImageToImageOptions
            {
                ResolutionMinimumLimit = new Dpi { Horizontal = job.OutputDensityH, Vertical = job.OutputDensityV },
                ResolutionMaximumLimit = new Dpi { Horizontal = job.OutputDensityH, Vertical = job.OutputDensityV }
            };
            return options;
        }

        public static RenderPdfToImageOptions RenderPdfToImageOptionsFromJob(JobConfiguration job)
        {
            // This uses the same single-value resolution range as for image sources. PDF pages are
            // always imported as colour, since the job is not consulted for the colour type.
            var options = new RenderPdfToImageOptions
            {
                ColourType = PdfImportColourTypes.Colour,
                ResolutionMinimumLimit = new Dpi { Horizontal = job.OutputDensityH, Vertical = job.OutputDensityV },
                ResolutionMaximumLimit = new Dpi { Horizontal = job.OutputDensityH, Vertical = job.OutputDensityV }
            };
            return options;
        }

        public static ImageSaveOptions ImageSaveOptionsFromJob(JobConfiguration job, ImageXFormat format)
        {
            // Each of the three builders calls ColourSaveOptionsFromJob itself, which creates a
            // new SaveOptions on every call. The bitonal and grayscale changes therefore do not
            // alter the colour settings.
            return new ImageSaveOptions
            {
                BitonalSaveOptions = BitonalSaveOptionsFromJob(job, format),
                GrayscaleSaveOptions = GrayscaleSaveOptionsFromJob(job, format),
                ColourSaveOptions = ColourSaveOptionsFromJob(job, format)
            };
        }

        public static SaveOptions BitonalSaveOptionsFromJob(JobConfiguration job, ImageXFormat format)
        {
            // Only TIFF output changes: bitonal TIFF switches to Group IV, replacing the LZW, no
            // compression or JpegB choice made by the colour builder. Other formats keep the
            // colour settings.
            var save_options = ColourSaveOptionsFromJob(job, format);
            if (save_options.Format == ImageXFormat.Tiff)
                save_options.Tiff.Compression = Compression.GroupIV;
            return save_options;
        }

        public static SaveOptions GrayscaleSaveOptionsFromJob(JobConfiguration job, ImageXFormat format)
        {
            var save_options = ColourSaveOptionsFromJob(job, format);
            // The TIFF and JPEG cases both set the JPEG grayscale flag. Any other format returns
            // the colour settings as they are.
            switch (save_options.Format)
            {
                case ImageXFormat.Tiff:
                    save_options.Jpeg.Grayscale = true;
                    break;
                case ImageXFormat.Jpeg:
                    save_options.Jpeg.Grayscale = true;
                    break;
            }
            return save_options;
        }

        public static SaveOptions ColourSaveOptionsFromJob(JobConfiguration job, ImageXFormat format)
        {
            // Only Jpeg, Jpeg2000 and Tiff get further settings. Bmp, Gif and Png return with just
            // Format set.
            var save_options = new SaveOptions { Format = format };
            switch (format)
            {
                case ImageXFormat.Jpeg:
                    // Lossless uses the fixed pair 1 and 1 with 4:4:4 subsampling; otherwise the
                    // fixed pair 24 and 30 with 4:2:0 is used. The job's own luminance and
                    // chrominance values are not read for plain JPEG.
                    if (job.UseLosslessCompression)
                    {
                        save_options.Jpeg.Luminance = 1;
                        save_options.Jpeg.Chrominance = 1;
                        save_options.Jpeg.SubSampling = SubSampling.Ratio4_4_4;
                    }
                    else
                    {
                        save_options.Jpeg.Luminance = 24;
                        save_options.Jpeg.Chrominance = 30;
                        save_options.Jpeg.SubSampling = SubSampling.Ratio4_2_0;
                    }

                    save_options.Jpeg.Grayscale = false;
                    break;
                case ImageXFormat.Jpeg2000:
                    save_options.Jp2.Type = Jp2Type.Jp2;
                    break;
                case ImageXFormat.Tiff:
                    // Lossless takes precedence over the uncompressed flag. With both
                    // UseLosslessCompression and UseUncompressedColourTIFS true, the result is
                    // LZW.
                    if (job.UseLosslessCompression)
                    {
                        // LZW
                        save_options.Tiff.Compression = Compression.Lzw;
                    }
                    else
                    {
                        if (job.UseUncompressedColourTIFS)
                        {
                            // Uncompressed
                            save_options.Tiff.Compression = Compression.None;
                        }
                        else
                        {
                            // TIFSplit. Otherwise if we use Uncompressed (saveOptions.Tiff.Compression = Compression.None), it will crash when pages are larger than 8.5 x 11 inches
                            save_options.Tiff.Compression = Compression.JpegB;
                            // Only this JpegB branch reads the job's JpegLuminance and
                            // JpegChrominance values.
                            save_options.Jpeg.Luminance = job.JpegLuminance;
                            save_options.Jpeg.Chrominance = job.JpegChrominance;
                            save_options.Jpeg.Grayscale = false;
                        }
                    }

                    // Every TIFF is saved single-page, whichever compression was chosen above.
                    save_options.Tiff.MultiPage = false;
                    break;
            }

            return save_options;
        }

        public static ImageXFormat ImageXFormatFromExtension(string extension)
        {
            // All leading dots are stripped and the case is folded with the invariant culture, so
            // ".TIF", "tif" and "..Tiff" all map to Tiff. An empty string or an unlisted extension
            // such as "jpe" reaches the default case and throws ArgumentException.
            extension = extension.TrimStart('.').ToLowerInvariant();
            switch (extension)
            {
                case "tif":
                case "tiff":
                    return ImageXFormat.Tiff;
                case "jpg":
                case "jpeg":
                    return ImageXFormat.Jpeg;
                case "bmp":
                    return ImageXFormat.Bmp;
                case "gif":
                    return ImageXFormat.Gif;
                case "png":
                    return ImageXFormat.Png;
                case "jp2":
                    return ImageXFormat.Jpeg2000;
                default: throw new ArgumentException($"Extension of '{extension}' has no supported {nameof(ImageXFormat)} mapping");
            }
        }
    }
}
