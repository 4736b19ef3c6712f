/*
 * Lists running processes with the executable path and command line taken from a WMI Win32_Process
 * query. It also finds other processes started from the same executable as a given process, which
 * defaults to the current one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;

namespace PriraTor.Desktop.Common
{
    internal class RuntimeProcess
    {
        public required Process Process { get; init; }
        public required string Path { get; init; }
        public required string CommandLine { get; init; }

        public static List<RuntimeProcess> GetAllProcesses()
        {
            using var searcher = new ManagementObjectSearcher( // We can't use Process.GetProcesses as it won't expose the process Path or CommandLine
                "SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process");

            using var results = searcher.Get();

            // WMI returns ProcessId boxed as uint, hence the double cast. Processes that exit
            // between the query and the lookup yield null and are dropped.
            return (from r in results.Cast<ManagementObject>()
                    let process = TryGetProcess((int)(uint)r["ProcessId"])
                    where process != null
                    select new RuntimeProcess {
                        Process = process!,
                        Path = (string)r["ExecutablePath"],
                        CommandLine = (string)r["CommandLine"] }).ToList();
        }

        private static Process? TryGetProcess(int id)
        {
            try
            {
                return Process.GetProcessById(id);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public static List<RuntimeProcess> GetOtherInstances(Process? process = null)
        {
            if (process == null)
            {
                process = Process.GetCurrentProcess();
            }
            // Matches are by executable path, compared case-insensitively, and exclude the given
            // process's own Id.
            return [.. GetAllProcesses().Where(p => string.Equals(p.Path, process!.MainModule!.FileName, StringComparison.CurrentCultureIgnoreCase) && process.Id != p.Process.Id)];
        }

    }
}
