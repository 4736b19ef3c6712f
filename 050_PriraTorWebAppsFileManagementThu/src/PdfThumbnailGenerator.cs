/*
 * Handles PDF files, which need no conversion step, by passing the input straight to ThumbnailUtil
 * to render the first page.
 */
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public class PdfThumbnailGenerator : IThumbnailGenerator
    {
        private readonly IFileSystem _fileSystem;

        public PdfThumbnailGenerator(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Generate(Stream inStream, Stream outFile)
        {
            // Task.Run unwraps the async lambda, so awaiting it waits for the whole render and not
            // just for it to start.
            await Task.Run(() => ThumbnailUtil.GeneratePdfThumbnail(inStream, outFile));
        }

        public bool CanCreate(string filename)
        {
            return _fileSystem.Path.GetExtension(filename).ToLower() == ".pdf";
        }

        public string ToolName => "PriraTor.WebApps.FileManagement.Thumbnails.PDF";
    }
}
