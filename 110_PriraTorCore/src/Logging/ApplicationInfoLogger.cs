/*
 * Writes a fixed set of lines about the running application and machine to an ILogger. From the
 * injected IApplicationInfo it logs the instance name, version, build number and build date, and
 * it then logs the platform, command line, user and machine name, OS version, CPU and total
 * memory. Nothing is cached, so each Log call reads every value again and writes all seven lines.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Environment.Windows;
using PriraTor.Primitives.Formatting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    public class ApplicationInfoLogger
    {
        private readonly IApplicationInfo _applicationInfo;
        private readonly ILogger _logger;

        public ApplicationInfoLogger(IApplicationInfo application_info, ILogger logger)
        {
            _applicationInfo = application_info;
            _logger = logger;
        }

        public void Log()
        {
            // The build date shows the day through Int32Formatting.WithOrdinalSuffix, followed by
            // the full month name and four-digit year from the MMMM yyyy format.
            string buildDateStr =
                $"{Int32Formatting.WithOrdinalSuffix(_applicationInfo.BuildDate.Day)} {_applicationInfo.BuildDate:MMMM yyyy}";
            
            _logger.LogInformation(
                "{instance_name:l} {version:l} [Build: {build:l}] {build_date:l}",
                _applicationInfo.ApplicationInstanceName,
                _applicationInfo.MajorAndMinorVersion,
                _applicationInfo.RevisionAndBuildVersion,
                buildDateStr
            );
            
            _logger.LogInformation("Platform: {platform:l}", ApplicationInstance.ApplicationInfo.PlatformName);
            _logger.LogInformation("Command line: '{command_line:l}'", System.Environment.CommandLine);
            _logger.LogInformation("User: {System_Environment_UserName:l}@{System_Environment_MachineName:l}", System.Environment.UserName, System.Environment.MachineName);
            _logger.LogInformation("OS: {WindowsSystemInfo_Instance_OSVersionName:l}", WindowsSystemInfo.Instance.OSVersionName);
            _logger.LogInformation("CPU: {WindowsSystemInfo_Instance_CpuDetails:l}", WindowsSystemInfo.Instance.CpuDetails);
            // Multiplying by 1024L makes the KB-to-bytes product a long, so 16,777,216 KB becomes
            // 17,179,869,184 bytes, a value beyond the int range.
            _logger.LogInformation("MEM: {memory:l}", PriraTor.Environment.ByteFormatter.FormatValue(WindowsSystemInfo.Instance.TotalMemoryKB * 1024L, PriraTor.Environment.ByteFormats.Auto, "#,##0", "#,##0.0"));
        }
    }
}
