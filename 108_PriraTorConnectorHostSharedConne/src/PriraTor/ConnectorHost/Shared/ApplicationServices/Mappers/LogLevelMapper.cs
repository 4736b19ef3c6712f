using ExtensionsLogging = Microsoft.Extensions.Logging;
using SvcLogLevel = PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts.LogLevel;

namespace PriraTor.ConnectorHost.Shared.ApplicationServices.Mappers;

/// <summary>
/// The log level mapper.
/// </summary>
public static class LogLevelMapper
{
    /// <summary>
    /// Map the log level.
    /// </summary>
    /// <param name="log_level">The log level.</param>
    /// <returns>The service log level.</returns>
    public static SvcLogLevel Map(ExtensionsLogging.LogLevel log_level)
    {
        // Any level outside the six named ones, such as None, falls back to Information rather
        // than throwing, so an unexpected value is still logged instead of being suppressed.
        return log_level switch
        {
            ExtensionsLogging.LogLevel.Trace => SvcLogLevel.Trace,
            ExtensionsLogging.LogLevel.Debug => SvcLogLevel.Debug,
            ExtensionsLogging.LogLevel.Information => SvcLogLevel.Information,
            ExtensionsLogging.LogLevel.Warning => SvcLogLevel.Warning,
            ExtensionsLogging.LogLevel.Error => SvcLogLevel.Error,
            ExtensionsLogging.LogLevel.Critical => SvcLogLevel.Critical,
            _ => SvcLogLevel.Information
        };
    }

    /// <summary>
    /// Map the log level.
    /// </summary>
    /// <param name="log_level">The log level.</param>
    /// <returns>The logging log level.</returns>
    public static ExtensionsLogging.LogLevel Map(SvcLogLevel log_level)
    {
        // Values not listed here, such as an integer received over the wire that matches no
        // member, fall back to Information so logging never fails on an unknown level.
        return log_level switch
        {
            SvcLogLevel.Trace => ExtensionsLogging.LogLevel.Trace,
            SvcLogLevel.Debug => ExtensionsLogging.LogLevel.Debug,
            SvcLogLevel.Information => ExtensionsLogging.LogLevel.Information,
            SvcLogLevel.Warning => ExtensionsLogging.LogLevel.Warning,
            SvcLogLevel.Error => ExtensionsLogging.LogLevel.Error,
            SvcLogLevel.Critical => ExtensionsLogging.LogLevel.Critical,
            _ => ExtensionsLogging.LogLevel.Information
        };
    }
}
