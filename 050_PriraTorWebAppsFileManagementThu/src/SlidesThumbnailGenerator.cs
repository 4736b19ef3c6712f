/*
 * Renders the first slide of a presentation with Aspose.Slides and scales that picture down to a
 * JPEG thumbnail through ThumbnailUtil.
 */
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Aspose.Slides;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public class SlidesThumbnailGenerator : IThumbnailGenerator
    {
        private readonly IFileSystem _fileSystem;

        public SlidesThumbnailGenerator(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Generate(Stream inStream, Stream outFile)
        {
            // The presentation is loaded from the start of inStream, which the dispatcher rewinds
            // before calling Generate.
            Presentation slideDocument = new(inStream);

            // Scale factors of 1 give the slide at its native pixel size, and CreateThumbnailImage
            // then fits it within 512 pixels. For example, 960 by 540 becomes 512 by 288.
            Image presentationImage = slideDocument.Slides[0].GetThumbnail(1f, 1f);
            await ThumbnailUtil.CreateThumbnailImage(presentationImage, outFile);
        }

        public bool CanCreate(string filename)
        {
            switch (_fileSystem.Path.GetExtension(filename).ToLower())
            {
                case ".ppt":
                case ".pps":
                case ".pot":
                case ".pptx":
                case ".ppsx":
                case ".potx":
                case ".pptm":
                case ".ppsm":
                case ".potm":
                case ".odp":
                    return true;
                default:
                    return false;
            }
        }

        public string ToolName => "PriraTor.WebApps.FileManagement.Thumbnails.Slides";
    }
}
