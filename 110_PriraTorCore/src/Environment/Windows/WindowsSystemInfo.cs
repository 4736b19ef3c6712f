/*
 * Reads the Windows version name, the current user's full name, CPU details and total memory once,
 * in the constructor, and exposes them as read-only properties. A shared Instance is created when
 * the type is initialised. If any of the queries throws, all four values fall back to placeholders
 * and the exception is kept in WmiQueryException instead of propagating.
 */
using PriraTor.Environment.Windows;

namespace PriraTor.Core.Environment.Windows;

public class WindowsSystemInfo : ISystemInfo
{
    public static WindowsSystemInfo Instance { get; } = new();

    public WindowsSystemInfo()
    {
        try
        {
            var os_version_name = WindowsEnvironment.WindowsVersionName;
            // A null full name is stored as an empty string, so UserFullName is never null.
            var user_full_name = WindowsEnvironment.GetCurrrentUserFullName() ?? string.Empty;
            var cpu_details = WindowsEnvironment.GetCpuDetails();
            var total_memory = WindowsEnvironment.GetTotalMemory();

            OSVersionName = os_version_name;
            UserFullName = user_full_name;
            CpuDetails = cpu_details;
            TotalMemoryKB = total_memory;
        }
        catch (Exception e)
        {
            this.WmiQueryException = e;
            OSVersionName = "(unknown)";
            UserFullName = "(unknown)";
            CpuDetails = "(unknown)";
            // Zero stands for unknown memory here; WmiQueryException tells this case apart from a
            // real reading.
            TotalMemoryKB = 0;
        }
    }

    public string OSVersionName { get; }

    public string UserFullName { get; }

    public string CpuDetails { get; }

    public long TotalMemoryKB { get; }

    public Exception? WmiQueryException { get; }
}
