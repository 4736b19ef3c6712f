/*
 * Decides whether the program must be relaunched with administrator rights and performs that
 * relaunch. RequiresElevation is true only when the user lacks admin rights and no elevation
 * attempt has been recorded; that flag stops an endless relaunch loop. RestartElevated starts the
 * executable through the shell with the "runas" verb and prefixes "-elevating" to the current
 * arguments. It then blocks until the child exits and returns the child's exit code.
 */
using PriraTor.Environment.Windows;
using System.Diagnostics;
using System.Text.RegularExpressions;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    public class ElevatedProcessCondition : IElevatedProcessCondition
    {
        private readonly bool _elevationAlreadyAttempted;
        private readonly string _exePath;

        public ElevatedProcessCondition(bool elevation_already_attempted, string exe_path)
        {
            _elevationAlreadyAttempted = elevation_already_attempted;
            _exePath = exe_path;
        }

        public bool RequiresElevation()
        {
            return !WindowsEnvironment.UserHasAdminRights() && !_elevationAlreadyAttempted;
        }

        public int RestartElevated()
        {
            using var process = new Process();
            // Shell execution is required for the "runas" verb to take effect.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
            var exe_path = _exePath;
            // Only a trailing ".com" is swapped, case-insensitively, for example "Tool.COM"
            // becomes "Tool.exe"; other paths pass through unchanged.
            exe_path = Regex.Replace(exe_path, @"\.com$", ".exe", RegexOptions.IgnoreCase);
            process.StartInfo.FileName = exe_path;
            process.StartInfo.Arguments = "-elevating " + WindowsEnvironment.GetArgumentString();
            process.StartInfo.Verb = "runas";
            // 1 is returned when the process could not be started.
            if (!process.Start()) 
                return 1;
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
