// The machine's free physical memory (namespace PriraTor.Environment.Windows, which Core's memory listener and
// diagnostics name and no part holds); written from those callers.
namespace PriraTor.Environment.Windows;

public static class MemoryInfo
{
    /// <summary>
    /// Bytes of physical memory the process can still use, or null when it cannot be read.
    /// </summary>
    public static ulong? GetAvailablePhysicalMemoryNoThrow()
    {
        try
        {
            var info = GC.GetGCMemoryInfo();
            var available = info.TotalAvailableMemoryBytes - info.MemoryLoadBytes;
            return available > 0 ? (ulong)available : 0UL;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
