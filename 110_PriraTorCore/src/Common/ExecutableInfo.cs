/*
 * Describes the running executable: GetCurrent reads the current process's main module path and
 * derives the file name without extension and the containing folder, assuming both are available.
 */
namespace PriraTor.Core.Common
{
    public class ExecutableInfo
    {
        public required string ExePath {get;init;}
        public required string ExeName {get;init;}
        public required string AppFolder {get;init;}

        public static ExecutableInfo GetCurrent()
        {
            string fullExePath = System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileName!;
            return new ExecutableInfo()
            {
                ExePath = fullExePath,
                ExeName = System.IO.Path.GetFileNameWithoutExtension(fullExePath),
                AppFolder = System.IO.Path.GetDirectoryName(fullExePath)!
            };
        }
    }
}
