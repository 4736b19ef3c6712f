using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging
{
    /// <summary>
    /// The static form some KFI field handlers log through (Logger.LogError(_logger, ...)); each hands on to the
    /// logger given.
    /// </summary>
    internal static class Logger
    {
        public static void LogError(ILogger logger, string message, params object?[] args) => logger.LogError(message, args);

        public static void LogWarning(ILogger logger, string message, params object?[] args) => logger.LogWarning(message, args);

        public static void LogInformation(ILogger logger, string message, params object?[] args) => logger.LogInformation(message, args);
    }
}
