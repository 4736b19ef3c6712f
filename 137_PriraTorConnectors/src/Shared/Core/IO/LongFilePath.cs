using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// An instance of this class is used to shorten a file path to within
/// the MaxPath (260) character threshold.
/// </summary>
internal class LongFilePath
{
    private readonly ILogger _logger;

    public LongFilePath(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Checks if a file path needs to be shortened and shortens it if it does.
    /// File path is shortened by chopping off characters from the end of the base name starting with the directory part,
    /// leaving enough space for subversioning.
    /// </summary>
    /// <param name="file_path">The complete path including folder, base name and extension.</param>
    /// <param name="ensure_unique_path">
    /// true to ensure the path is unique.
    /// Will use subversioning if the shortened path already exists.
    /// </param>
    /// <exception cref="PathTooLongException">Thrown if the path cannot be shortened.</exception>
    public string Shorten(string file_path, bool ensure_unique_path = true)
    {
        // Paths already within the limit are returned unchanged, with no uniqueness check.
        if (!PathUtil.IsPathTooLong(file_path))
            return file_path;

        // A backslash is always appended, whatever the platform separator.
        string folder_path = PathUtil.GetDirectoryNameAllowingInvalidCharacters(file_path) + "\\";
        string base_file_name = Path.GetFileNameWithoutExtension(file_path);
        string file_ext = Path.GetExtension(file_path);

        // Find the number of characters remaining for the file name component after the folder component (including the backslash)
        int available_filename_chars = PathUtil.MaxPathLength - folder_path.Length - 1;

        if (available_filename_chars <= 0)
            throw new PathTooLongException("Unable to shorten long file path, folder component is too long");

        // Find the maximum number of characters for the file name component a path can contain
        // We need to reduce the length of the base file name because otherwise
        // if we cut off too much, e.g. "database.csv" -> ".csv" and that may already exist in the folder.
        // Also, we are cutting off the end of the file name so without the check, we could cut off the .csv extension.
        available_filename_chars -= file_ext.Length;

        // Just in case we're already trying to cut off the file extension of path that is too long due to the folder component
        if (available_filename_chars <= 0)
            throw new PathTooLongException($"Unable to shorten long file path '{file_path}', not enough characters remaining to include file extension");

        // Now shorten the base file name
        string base_file_name_shortened = base_file_name[..available_filename_chars];
        string new_file_path = Path.Combine(folder_path, base_file_name_shortened + file_ext);

        // If uniqueness is not required, an existing file at the new path is accepted.
        if (!ensure_unique_path || !File.Exists(new_file_path))
        {
            // New path is sufficiently shortened and unique
            _logger.LogInformation("Shortened long file path '{file_path:l}' to '{new_file_path:l}'", file_path, new_file_path);
            return new_file_path;
        }

        // We need to ensure a unique path, so we could do the subversioning in the following function, but if doing that
        // leaves us with a path that is still too long, then we need to detect that within this class.
        // So, leave it up to this class to figure out how much shorter it needs to be to allow room for subversioning - we don't
        // need to know how to subversion here, just that we must leave room for some '_85347234' or something.

        available_filename_chars -= 3; //Allow for subversioning e.g. '_1'

        while (available_filename_chars > 0)
        {
            base_file_name_shortened = base_file_name[..available_filename_chars];
            new_file_path = Path.Combine(folder_path, base_file_name_shortened + file_ext);
            new_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(new_file_path);

            if (!PathUtil.IsPathTooLong(new_file_path))
            {
                _logger.LogInformation($"Shortened long file path '{file_path}' to '{new_file_path}' using subversioning");
                return new_file_path;
            }

            available_filename_chars--;
        }

        // Reached only when the base name has been cut down to nothing.
        throw new PathTooLongException($"Unable to shorten long file path '{file_path}', base filename is too short to subversion");
    }
}
