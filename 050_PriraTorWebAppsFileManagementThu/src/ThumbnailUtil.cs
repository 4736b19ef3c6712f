/*
 * Holds the shared rendering steps. GeneratePdfThumbnail renders one PDF page to an in-memory JPEG
 * with Aspose.Pdf and then feeds it to CreateThumbnailImage, which the image and slide generators
 * also call directly.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Aspose.Pdf.Devices;
using Document = Aspose.Pdf.Document;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public static class ThumbnailUtil
    {
        public static async Task GeneratePdfThumbnail(Stream inStream, Stream outFile,
            int pageNumber = 0, int imgResolution = 300, int jpegDeviceResolution = 70)
        {
            using MemoryStream imageStream = new();

            await Task.Run(() =>
            {
                using Document doc = new(inStream);

                var page = doc.Pages.FirstOrDefault();
                // A pageNumber of 0 selects the first page through FirstOrDefault; any other value
                // indexes doc.Pages directly.
                if (pageNumber != 0) page = doc.Pages[pageNumber];

                if (page == null) return;

                // The page is rendered at imgResolution, which defaults to 300, and
                // jpegDeviceResolution is passed as the JpegDevice's second argument.
                PageDevice converter = new JpegDevice(new Resolution(imgResolution), jpegDeviceResolution);
                converter.Process(page, imageStream);
            });

            imageStream.Position = 0;

            await Task.Run(async () =>
            {
                using Image image = Image.FromStream(imageStream);
                await CreateThumbnailImage(image, outFile);
            });
        }

        public static async Task CreateThumbnailImage(Image image, Stream outFile)
        {
            int longestDimension = Math.Max(image.Height, image.Width);

            const float thumbnailDim = 512;

            // The ratio fits the longest side to 512 pixels and keeps the aspect ratio. For
            // example, 2000 by 1000 gives a ratio of 0.256 and a 512 by 256 thumbnail, while 256
            // by 128 is enlarged to 512 by 256.
            float ratio = thumbnailDim / longestDimension;

            await Task.Run(() =>
            {
                using Bitmap thumbnailBitmap =
                    new(image, (int)Math.Floor(image.Width * ratio), (int)Math.Floor(image.Height * ratio));
                thumbnailBitmap.Save(outFile, ImageFormat.Jpeg);
            });
        }
    }
}
