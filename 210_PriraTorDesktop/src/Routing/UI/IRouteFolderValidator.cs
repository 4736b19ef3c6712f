/*
 * Checks a folder path, given its path type label, a default path and a placeholder replacer.
 */
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Routing.UI
{
    internal interface IRouteFolderValidator
    {
        bool IsPathValid(string folder_path, string path_type, string default_path, PlaceholderReplacer placeholder_replacer);
    }
}
