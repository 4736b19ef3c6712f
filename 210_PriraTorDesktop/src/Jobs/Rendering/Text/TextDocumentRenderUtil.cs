/*
 * Builds save settings for text documents rendered as images, always in TIFF format. The colour
 * builder chooses the compression. The bitonal and grayscale builders each start from a fresh
 * colour result and override one field. ImageDocumentRenderOptionsFromJob only takes the format
 * from the colour builder.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Images.Drarivan;

namespace PriraTor.Desktop.Jobs.Rendering.Text
{
    internal static class TextDocumentRenderUtil
    {
        public static ImageDocumentRenderOptions ImageDocumentRenderOptionsFromJob(JobConfiguration job)
        {
            var save_options = ColourSaveOptionsFromJob(job);
            // The document is marked multi-page, while the TIFF save settings below set MultiPage
            // to false.
            return new ImageDocumentRenderOptions() { DocumentFormat = save_options.Format, MultiPage = true };
        }

        public static ImageSaveOptions ImageSaveOptionsFromJob(JobConfiguration job)
        {
            return new ImageSaveOptions()
            {
                BitonalSaveOptions = BitonalSaveOptionsFromJob(job),
                GrayscaleSaveOptions = GrayscaleSaveOptionsFromJob(job),
                ColourSaveOptions = ColourSaveOptionsFromJob(job)
            };
        }

        public static SaveOptions BitonalSaveOptionsFromJob(JobConfiguration job)
        {
            var save_options = ColourSaveOptionsFromJob(job);
            // No format check is needed because the colour builder always returns TIFF. Group IV
            // replaces whichever compression it chose.
            save_options.Tiff.Compression = Compression.GroupIV;
            return save_options;
        }

        public static SaveOptions GrayscaleSaveOptionsFromJob(JobConfiguration job)
        {
            var save_options = ColourSaveOptionsFromJob(job);
            // Only the JPEG grayscale flag changes; the TIFF compression chosen by the colour
            // builder stays.
            save_options.Jpeg.Grayscale = true;
            return save_options;
        }

        public static SaveOptions ColourSaveOptionsFromJob(JobConfiguration job)
        {
            var save_options = new SaveOptions { Format = ImageXFormat.Tiff };
            // Lossless takes precedence over UseUncompressedColourTIFS. Unlike the image utility,
            // the JpegB branch here sets no luminance or chrominance values.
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
                }
            }

            save_options.Tiff.MultiPage = false;
            return save_options;
        }
    }
}
