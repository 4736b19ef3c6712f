using msLogLevel = Microsoft.Extensions.Logging.LogLevel;
using sLogLevel = PriraTor.PluginHost.Shared.ApplicationServices.Contracts.LogLevel;
namespace PriraTor.PluginHost.Shared.ApplicationServices.Mappers;
/// <summary>
/// Maps between <see cref="msLogLevel"/> and <see cref="sLogLevel"/>
/// </summary>
public static class LogLevelMapper
{
    /// <summary>
    /// Maps from an instance of <see cref="msLogLevel"/> to <see cref="sLogLevel"/>.
    /// </summary>
    /// <param name="log_level"></param>
    /// <returns></returns>
    public static sLogLevel Map(msLogLevel log_level) => log_level switch
    {
        msLogLevel.Trace => sLogLevel.Trace,
        msLogLevel.Debug => sLogLevel.Debug,
        msLogLevel.Information => sLogLevel.Information,
        msLogLevel.Warning => sLogLevel.Warning,
        msLogLevel.Error => sLogLevel.Error,
        msLogLevel.Critical => sLogLevel.Critical,
        _ => sLogLevel.Information,
    };
    /// <summary>
    /// Maps from an instance of <see cref="sLogLevel"/> to <see cref="msLogLevel"/>
    /// </summary>
    /// <param name="log_level"></param>
    /// <returns></returns>
    public static msLogLevel Map(sLogLevel log_level) => log_level switch
    {
        sLogLevel.Trace => msLogLevel.Trace,
        sLogLevel.Debug => msLogLevel.Debug,
        sLogLevel.Information => msLogLevel.Information,
        sLogLevel.Warning => msLogLevel.Warning,
        sLogLevel.Error => msLogLevel.Error,
        sLogLevel.Critical => msLogLevel.Critical,
        _ => msLogLevel.Information,
    };
}
