/*
 * Builds the environment section of the support report. It records the machine name, user, version
 * and build, operating system, CPU, physical and working-set memory, and the two debug flags, all
 * captured at construction.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Environment.Windows;
using PriraTor.Environment;

namespace PriraTor.Core.Support;

public class EnvironmentReportSection : IBundleReportSection
{
    public EnvironmentReportSection(IApplicationInfo application_info, bool debug_to_screen, bool debug_to_file)
    {
        // The quoted slashes and colons are literal characters, so the timestamp layout stays
        // year/month/day with 24-hour time whatever the current culture's separators are.
        Name = "Problem File Report - created " + DateTime.Now.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
        Items = new[]
        {
            ("PC", System.Environment.MachineName),
            ("User", System.Environment.UserName),
            ("PriraTor Version", $"{application_info.MajorAndMinorVersion} (Build {application_info.RevisionAndBuildVersion} - {application_info.BuildDate:yyyy'/'MM'/'dd})"),
            ("Operating System", WindowsSystemInfo.Instance.OSVersionName),
            ("CPU", WindowsSystemInfo.Instance.CpuDetails),
            ("Physical Memory", ByteFormatter.FormatValue(WindowsSystemInfo.Instance.TotalMemoryKB * 1024)),
            ("Memory (Current Working Set)", ByteFormatter.FormatValue(System.Environment.WorkingSet, ByteFormats.Megabytes)),
            ("Debug to Screen", debug_to_screen ? "Yes" : "No"),
            ("Debug to File", debug_to_file ? "Yes" : "No")
        };
    }

    public string Name { get; }

    public IReadOnlyList<(string, string)> Items { get; }
}
