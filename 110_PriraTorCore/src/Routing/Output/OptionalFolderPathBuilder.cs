/*
 * Appends sub_folders to root_folder only when add_subfolders is true and sub_folders is
 * non-empty. Otherwise it returns root_folder unchanged.
 */
using PriraTor.IO;

namespace PriraTor.Core.Routing.Output;

public class OptionalFolderPathBuilder
{
    public static string Build(string root_folder, string sub_folders, bool add_subfolders)
    {
        if (add_subfolders && !string.IsNullOrEmpty(sub_folders))
        {
            return PathUtil.Combine(root_folder, sub_folders);                    
        }
            
        return root_folder;
    }
}
