/*
 * Exposes the "File" logger's enabled flag and minimum severity from the shared OILogController
 * instance through IFileLogger, translating between Microsoft log levels and the API's LogLevel
 * enum. Every property read or write goes straight to the controller, with nothing cached here.
 */
using PriraTor.Core.Logging;
using PriraTor.Core.Common;
using PriraTor.Server.Web;
using Api = PriraTor.Server.Api;

namespace PriraTor.Core.Routing.Web;

internal class FileLoggerManager : IFileLogger
{
    public bool Enabled
    {
        get => OILogController.Instance.GetLoggerEnabled("File");
        set => OILogController.Instance.SetLoggerEnabled("File", value);
    }

    public Api.Contracts.Models.LogLevel MinSeverity
    {
        get
        {
            var microsoft_log_level = OILogController.Instance.GetLoggerSeverity("File");

            // Critical is reported as Fatal; any level without its own arm, including Trace and
            // None, reads as Trace.
            return microsoft_log_level switch
            {
                Microsoft.Extensions.Logging.LogLevel.Critical => Api.Contracts.Models.LogLevel.Fatal,
                Microsoft.Extensions.Logging.LogLevel.Error => Api.Contracts.Models.LogLevel.Error,
                Microsoft.Extensions.Logging.LogLevel.Warning => Api.Contracts.Models.LogLevel.Warning,
                Microsoft.Extensions.Logging.LogLevel.Information => Api.Contracts.Models.LogLevel.Information,
                Microsoft.Extensions.Logging.LogLevel.Debug => Api.Contracts.Models.LogLevel.Debug,
                _ => Api.Contracts.Models.LogLevel.Trace
            };
        }
        set
        {
            // A value outside the listed members falls back to Trace, the most verbose level.
            var microsoft_log_level = value switch
            {
                Api.Contracts.Models.LogLevel.Fatal => Microsoft.Extensions.Logging.LogLevel.Critical,
                Api.Contracts.Models.LogLevel.Error => Microsoft.Extensions.Logging.LogLevel.Error,
                Api.Contracts.Models.LogLevel.Warning => Microsoft.Extensions.Logging.LogLevel.Warning,
                Api.Contracts.Models.LogLevel.Information => Microsoft.Extensions.Logging.LogLevel.Information,
                Api.Contracts.Models.LogLevel.Debug => Microsoft.Extensions.Logging.LogLevel.Debug,
                Api.Contracts.Models.LogLevel.Trace => Microsoft.Extensions.Logging.LogLevel.Trace,
                _ => Microsoft.Extensions.Logging.LogLevel.Trace,
            };

            OILogController.Instance.SetLoggerSeverity("File", microsoft_log_level);
        }
    }

    /// <summary>
    /// The directory comes from the current log file path; the null-forgiving operator assumes that
    /// path has a directory part.
    /// </summary>
    public string LogDirectory => Path.GetDirectoryName(ApplicationInstance.LogFilePath)!;
    public string CurrentFilePath => ApplicationInstance.LogFilePath;
}
