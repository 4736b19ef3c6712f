/*
 * Builds the fixed subfolder paths under the context's CommonDataFolder. Each helper reads
 * CommonDataFolder at call time, so a later change to it moves every path.
 */
using PriraTor.IO;

namespace PriraTor.Core.Common;

public static class AppFolderPaths
{
    public static string Debug(AppContext app_context) =>
        PathUtil.Combine(app_context.CommonDataFolder, "Debug");

    public static string Dictionaries(AppContext app_context) =>
        PathUtil.Combine(app_context.CommonDataFolder, "Dictionaries");

    /// <summary>
    /// Maps to the folder named Templates, not to one named after this method.
    /// </summary>
    public static string KfiTemplates(AppContext app_context)
    {
        return PathUtil.Combine(app_context.CommonDataFolder, "Templates");
    }

    public static string Lookups(AppContext app_context)
    {
        return PathUtil.Combine(app_context.CommonDataFolder, "Lookups");
    }

    public static string Routing(AppContext app_context)
    {
        return PathUtil.Combine(app_context.CommonDataFolder, "Routing");
    }
}
