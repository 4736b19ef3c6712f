// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Joined from the connectors'
// Shared/Core/IO copy (241), as the rest of this library was.
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.IO
{
    public class LongFilePath
    {
        private readonly ILogger _logger;

        public LongFilePath(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Throws PathTooLongException when even the shortest allowed name cannot fit. Only the
        /// base name is cut; the folder and extension are kept.
        /// </summary>
        public string Shorten(string file_path, bool ensure_unique_path = true)
        {
            if (!PathUtil.IsPathTooLong(file_path))
                return file_path;

            // A file path with no separator gives a folder of "\" here.
            var folder = PathUtil.GetDirectoryNameAllowingInvalidCharacters(file_path) + "\\";
            var base_filename = Path.GetFileNameWithoutExtension(file_path);
            var extension = Path.GetExtension(file_path);

            var characters_remaining = PathUtil.MaxPathLength - folder.Length - 1;
            if (characters_remaining <= 0)
                throw new PathTooLongException($"Unable to shorten long file path, folder component is too long");

            characters_remaining -= extension.Length;
            if (characters_remaining <= 0)
                throw new PathTooLongException($"Unable to shorten long file path '{file_path}', not enough characters remaining to include file extension");

            // Worked example: a 200-character folder including the trailing backslash and a ".pdf"
            // extension leave 260-200-1-4 = 55 characters for the base name.
            string shortened_name = base_filename.Substring(0, characters_remaining);
            string new_file_path = Path.Combine(folder, shortened_name + extension);
            if (!ensure_unique_path || !File.Exists(new_file_path))
            {
                _logger.LogInformation("Shortened long file path '{file_path:l}' to '{new_file_path:l}'", file_path, new_file_path);
                return new_file_path;
            }
            
            // Three characters are reserved for the version suffix; after that the name is cut one
            // more character at a time until the versioned path fits.
            characters_remaining -= 3;
            while (characters_remaining > 0)
            {
                shortened_name = base_filename.Substring(0, characters_remaining);
                new_file_path = Path.Combine(folder, shortened_name + extension);
                new_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(new_file_path);
                if (!PathUtil.IsPathTooLong(new_file_path))
                {
                    _logger.LogInformation($"Shortened long file path '{file_path}' to '{new_file_path}' using subversioning");
                    return new_file_path;
                }
                characters_remaining--;
            }
            throw new PathTooLongException($"Unable to shorten long file path '{file_path}', base filename is too short to subversion");
        }
    }
}
