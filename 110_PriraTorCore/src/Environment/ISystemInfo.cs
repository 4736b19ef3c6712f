/*
 * Host details: OS version name, user full name, CPU details and TotalMemoryKB.
 */
namespace PriraTor.Core.Environment;

public interface ISystemInfo
{
    string OSVersionName { get; }
    string UserFullName { get; }
    string CpuDetails { get; }
    long TotalMemoryKB { get; }
}
