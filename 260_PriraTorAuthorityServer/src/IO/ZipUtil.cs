/*
 * Names and extracts zip archives. The path overload opens the file read-only and passes its
 * stream to the stream overload. That overload reads the archive and writes every entry under the
 * target directory, overwriting files already there.
 */
using System.IO;
using Microsoft.Extensions.Logging;
using System.IO.Compression;

namespace PriraTor.AuthorityServer.IO;

public static class ZipUtil
{
    private static readonly ILogger _logger = LogManager.CreateLogger(typeof(ZipUtil));


    public static string CreateZipFileName(string archiveFolderName)
    {
        // Appends the extension without checking for one, so "backup" becomes "backup.zip".
        return archiveFolderName + ".zip";
    }


    public static void ExtractToDirectory(string zip_file, string target_directory)
    {
        // The using declaration closes the file once the inner extract returns or throws.
        using var zipFileStream = new FileStream(zip_file, FileMode.Open, FileAccess.Read);
        ExtractToDirectory(zipFileStream, target_directory);
    }




    public static void ExtractToDirectory(Stream zip_stream, string target_directory)
    {
        using var archive = new ZipArchive(zip_stream, ZipArchiveMode.Read);

        _logger.LogDebug("Extracting zip to directory '{0}'", target_directory);
        archive.ExtractToDirectory(target_directory, true);
    }
}
