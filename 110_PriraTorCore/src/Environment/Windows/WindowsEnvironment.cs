// Facts about the machine and the running process (namespace PriraTor.Environment.Windows, which Core's files name and
// no part holds); written from its callers (WindowsSystemInfo, the settings defaults, ElevatedProcessCondition).
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace PriraTor.Environment.Windows;

public static class WindowsEnvironment
{
    /// <summary>
    /// Folder variables whose values are put back as %NAME% in stored paths, most specific first.
    /// </summary>
    private static readonly string[] _folderVariables =
    [
        "LOCALAPPDATA", "APPDATA", "USERPROFILE", "PUBLIC", "ProgramData", "ALLUSERSPROFILE",
        "ProgramFiles(x86)", "ProgramFiles", "SystemRoot", "windir", "TEMP", "TMP", "HOME",
    ];

    public static string WindowsVersionName => RuntimeInformation.OSDescription;

    /// <summary>
    /// The signed-in user's name (the account name; a directory full name is not looked up).
    /// </summary>
    public static string? GetCurrrentUserFullName() => System.Environment.UserName;

    public static string GetCpuDetails() => $"{System.Environment.ProcessorCount} x {RuntimeInformation.ProcessArchitecture}";

    /// <summary>
    /// The memory available to the process, in kilobytes.
    /// </summary>
    public static long GetTotalMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1024;

    /// <summary>
    /// The process's arguments as one command line, each quoted when it holds a space or a quote.
    /// </summary>
    public static string GetArgumentString() =>
        string.Join(" ", System.Environment.GetCommandLineArgs().Skip(1).Select(Quote));

    private static string Quote(string argument) =>
        argument.Length > 0 && argument.IndexOfAny([' ', '\t', '"']) < 0 ? argument : "\"" + argument.Replace("\"", "\\\"") + "\"";

    public static bool UserHasAdminRights()
    {
        if (OperatingSystem.IsWindows())
        {
            using var identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        return System.Environment.IsPrivilegedProcess;
    }

    /// <summary>
    /// The path with the leading part that is a folder variable's value replaced by %NAME% (the reverse of
    /// Environment.ExpandEnvironmentVariables), so a stored path follows the machine it runs on.
    /// </summary>
    public static string UnExpandEnvironmentVariables(string path, bool ignore_case)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }

        var comparison = ignore_case ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        foreach (var name in _folderVariables)
        {
            var value = System.Environment.GetEnvironmentVariable(name)?.TrimEnd('\\', '/');
            if (string.IsNullOrEmpty(value))
            {
                continue;
            }

            if (path.Equals(value, comparison)
                || (path.StartsWith(value, comparison) && (path[value.Length] == '\\' || path[value.Length] == '/')))
            {
                return $"%{name}%{path[value.Length..]}";
            }
        }

        return path;
    }

    /// <summary>
    /// Turns off the 32-bit process's file system redirection (System32 to SysWOW64) for this thread; old_value keeps
    /// the state to give back to <see cref="Wow64RevertWow64FsRedirection"/>. False where there is no redirection.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr old_value);

    /// <summary>Gives back the redirection state <see cref="Wow64DisableWow64FsRedirection"/> saved.</summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool Wow64RevertWow64FsRedirection(IntPtr old_value);
}

/// <summary>
/// Reading the machine's details failed (WindowsSystemInfo keeps it to report at start-up).
/// </summary>
public class WmiQueryException : Exception
{
    public WmiQueryException(string message, Exception? inner_exception = null) : base(message, inner_exception)
    {
    }
}
