/*
 * Produces thumbnails for word-processing, HTML and plain-text formats. It loads the document with
 * Aspose.Words, saves it as PDF into a self-deleting temporary file, and renders the first page of
 * that PDF through ThumbnailUtil.
 */
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Aspose.Words;
using Aspose.Words.Saving;
using SaveFormat = Aspose.Words.SaveFormat;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public class WordsThumbnailGenerator : IThumbnailGenerator
    {
        private readonly IFileSystem _fileSystem;

        public WordsThumbnailGenerator(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Generate(Stream inStream, Stream outFile)
        {
            Document document = new(inStream);

            // GetTempFileName creates an empty file, so FileMode.Truncate can open it.
            // DeleteOnClose deletes the file when tempStream is disposed at the end of Generate,
            // after the thumbnail has been written.
            string tempPath = _fileSystem.Path.GetTempFileName();
            using Stream tempStream = _fileSystem.FileStream.Create(
                tempPath,
                FileMode.Truncate,
                FileAccess.ReadWrite,
                FileShare.None,
                4096,
                FileOptions.DeleteOnClose
            );

            await Task.Run(() => document.Save(tempStream, SaveFormat.Pdf));

            // Saving leaves tempStream at its end, so it is rewound before the PDF renderer reads
            // it.
            tempStream.Position = 0;

            await Task.Run(() => ThumbnailUtil.GeneratePdfThumbnail(tempStream, outFile));
        }

        public bool CanCreate(string filename)
        {
            // Matching ignores case and uses only the final extension, so "notes.backup.TXT"
            // counts as ".txt".
            switch (_fileSystem.Path.GetExtension(filename).ToLower())
            {
                case ".doc":
                case ".dot":
                case ".wordml":
                case ".mhtml":
                case ".rtf":
                case ".odt":
                case ".ott":
                case ".txt":
                case ".docx":
                case ".dotx":
                case ".flatopc":
                case ".flatopctemplate":
                case ".docm":
                case ".dotm":
                case ".flatopcmacroenabled":
                case ".flatopctemplatemacroenabled":
                case ".html":
                    return true;
                default:
                    return false;
            }
        }

        public string ToolName => "PriraTor.WebApps.FileManagement.Thumbnails.Words";
    }
}
