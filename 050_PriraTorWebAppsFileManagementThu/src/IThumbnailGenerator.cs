/*
 * Contract the dispatcher uses to choose a converter by filename and have it write a thumbnail
 * into outFile.
 */
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public interface IThumbnailGenerator
    {
        bool CanCreate(string filename);
        Task Generate(Stream inFile, Stream outFile);
        public string ToolName { get; }
    }
}
