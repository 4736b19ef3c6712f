// Missing from the shipped part: the temporary working folder that the forms e-mail output (051),
// the indexing SMTP stage (056) and the blob and e-mail imports (060) write files into.
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Util.Filesystem;

public static class FileSystemExtensions
{
    /// <summary>
    /// Creates a new, empty folder under the system's temporary path; the caller removes it.
    /// </summary>
    public static IDirectoryInfo GetTemporaryDirectory(this IFileSystem fileSystem)
    {
        var path = fileSystem.Path.Combine(fileSystem.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        return fileSystem.Directory.CreateDirectory(path);
    }
}
