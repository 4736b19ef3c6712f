using System.Diagnostics;
using PriraTor.Core.Abstractions.Logging;
using PriraTor.Core.Common;
using PriraTor.Environment.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Provides error logging auxiliary functions such as logging memory and GDI usage.
    /// </summary>
    public sealed class DiagnosticsLogger : IDiagnosticsLogger
    {
        private readonly ILogger _logger;
        private readonly bool _logMemoryUsage;
        private readonly bool _logGdiObjectUsage;

        public DiagnosticsLogger(ILogger logger, bool log_memory_usage, bool log_gdi_object_usage)
        {
            _logger = logger;
            _logMemoryUsage = log_memory_usage;
            _logGdiObjectUsage = log_gdi_object_usage;
        }

        /// <summary>
        /// Each diagnostic is written only when its flag was set at construction.
        /// </summary>
        public void Log()
        {
            if (_logMemoryUsage)
            {
                LogMemoryUsage();
            }

            if (_logGdiObjectUsage)
            {
                LogGdiObjectUsage();
            }
        }

        /// <summary>
        /// Logs a message to the application event log including current memory usage.
        /// </summary>
        private void LogMemoryUsage()
        {
            string currentWorkingSet = PriraTor.Environment.ByteFormatter.FormatValue(
                System.Environment.WorkingSet,
                PriraTor.Environment.ByteFormats.KiloBytes);

            // A null result means available memory could not be read, and it is logged as
            // "(unsure)" rather than failing.
            ulong? availablePhysical = MemoryInfo.GetAvailablePhysicalMemoryNoThrow();
            string availablePhysicalText = availablePhysical == null
                ? "(unsure)"
                : PriraTor.Environment.ByteFormatter.FormatValue(
                    (long)availablePhysical.GetValueOrDefault(),
                    PriraTor.Environment.ByteFormats.MegaBytes);
   
            _logger.LogInformation("Memory: Current Working Set = {WorkingSetKb:l}, Total Physical Available = {TotalAvailableMb:l}", currentWorkingSet, availablePhysicalText);
        }

        /// <summary>
        /// Logs a message to the application event log including current GDI object usage.
        /// </summary>
        private void LogGdiObjectUsage()
        {
            // A flags value of 0 asks GetGuiResources for the GDI object count of this process.
            uint gdiObjects = Win32.GetGuiResources(Process.GetCurrentProcess().Handle, 0);
            _logger.LogInformation($"GDI Objects: Count = {gdiObjects}");
        }
    }
}
