// The file helpers a web service needs from its host (written from the host's implementation in Core,
// WebFileSystemUtil, which the integration service hands to its web service).
using System.IO;

namespace PriraTor.WebServices.Core;

public interface IFileSystemUtil
{
    string GenerateUniqueFilePath(string target_file_path, string leading_text, string trailing_text, int starting_version_number = 0);
    string RemoveInvalidNameCharacters(string original_name);
    string ReplaceFileExtension(string file_path, string new_extension);
    bool SetStreamToBeDeletedOnClose(FileStream file_stream);
}
