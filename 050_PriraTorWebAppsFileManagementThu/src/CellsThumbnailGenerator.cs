/*
 * Converts a spreadsheet into a JPEG thumbnail. It loads the file with Aspose.Cells, saves it as
 * PDF into a temporary file, and then renders the first page of that PDF through ThumbnailUtil.
 * The dispatcher uses CanCreate to choose this generator by file extension.
 */
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Aspose.Cells;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public class CellsThumbnailGenerator : IThumbnailGenerator
    {
        private readonly IFileSystem _fileSystem;

        public CellsThumbnailGenerator(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Generate(Stream inStream, Stream outFile)
        {
            Workbook workbook = new(inStream);

            // GetTempFileName creates the empty file, which is why FileMode.Truncate can open it.
            // DeleteOnClose deletes the file when tempStream is disposed at the end of Generate.
            string tempPath = _fileSystem.Path.GetTempFileName();
            using Stream tempStream = _fileSystem.FileStream.Create(
                tempPath,
                FileMode.Truncate,
                FileAccess.ReadWrite,
                FileShare.None,
                4096,
                FileOptions.DeleteOnClose
            );

            await Task.Run(() =>
            {
                workbook.Save(tempStream, SaveFormat.Pdf);
            });

            // Saving leaves the stream at its end, so it is rewound before the PDF is read back.
            tempStream.Position = 0;

            await Task.Run(() => ThumbnailUtil.GeneratePdfThumbnail(tempStream, outFile));
        }

        public bool CanCreate(string filename)
        {
            // Matching ignores case and looks only at the last extension, so "Budget.Final.XLSX"
            // matches and a name with no extension does not.
            switch (_fileSystem.Path.GetExtension(filename).ToLower())
            {
                case ".xls":
                case ".xlt":
                case ".xlm":
                case ".xlsx":
                case ".xlsm":
                case ".xltx":
                case ".xltm":
                case ".ods":
                case ".csv":
                case ".tsv":
                case ".xlsb":
                    return true;
                default:
                    return false;
            }
        }

        public string ToolName => "PriraTor.WebApps.FileManagement.Thumbnails.Cells";
    }
}
