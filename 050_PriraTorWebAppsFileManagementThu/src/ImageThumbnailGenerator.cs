/*
 * Makes thumbnails for common raster formats. It decodes the input with System.Drawing and passes
 * the image to ThumbnailUtil, which scales it and encodes it as JPEG.
 */
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public class ImageThumbnailGenerator : IThumbnailGenerator
    {
        private readonly IFileSystem _fileSystem;

        public ImageThumbnailGenerator(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public bool CanCreate(string filename)
        {
            // Lower-casing makes ".PNG" and ".png" match, and only the final extension is checked.
            switch (_fileSystem.Path.GetExtension(filename).ToLower())
            {
                case ".jpeg":
                case ".jpg":
                case ".png":
                case ".gif":
                case ".bmp":
                case ".tif":
                case ".tiff":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The image is disposed only after the thumbnail is written, because GDI+ may still read
        /// from inFile while the Image is alive.
        /// </summary>
        public async Task Generate(Stream inFile, Stream outFile)
        {
            using Image image = Image.FromStream(inFile);
            await ThumbnailUtil.CreateThumbnailImage(image, outFile);
        }

        public string ToolName => "PriraTor.WebApps.FileManagement.Thumbnails.Image";
    }
}
