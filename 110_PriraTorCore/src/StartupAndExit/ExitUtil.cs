/*
 * Cleans the application temp folder at exit. It removes the "IG" subfolder and then removes the
 * temp folder itself, but only if nothing else is left in it. Errors are logged rather than thrown
 * so shutdown can continue.
 */
using Microsoft.Extensions.Logging;
using PriraTor.IO;
using PriraTor.Core.Common;
using PriraTor.Core.IO;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    public static class ExitUtil
    {
        public static void DeleteTempFolders(ILogger logger)
        {
            try
            {
                var tmp_folder = ApplicationInstance.TempFolder;
                DirectoryDeleter.Instance.Delete(PathUtil.Combine(tmp_folder, @"IG"));
                // If deleting "IG" throws, the outer catch skips this step and the temp folder is
                // kept.
                DeleteEmptyTempFolder(tmp_folder, logger);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        private static void DeleteEmptyTempFolder(string temp_folder_path, ILogger logger)
        {
            try
            {
                // Any remaining file or subfolder keeps the folder in place.
                if (Directory.Exists(temp_folder_path) && !new DirectoryInfo(temp_folder_path).EnumerateFileSystemInfos().Any())
                    DirectoryDeleter.Instance.Delete(temp_folder_path);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }
    }
}
