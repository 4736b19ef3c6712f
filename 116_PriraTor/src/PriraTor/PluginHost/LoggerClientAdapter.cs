// Missing from the shipped part: the ILogger that sends the host's log output to the application's logger
// service (as the connector host's LoggerClientAdapter in 222 does).
using System;
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using PriraTor.PluginHost.Shared.ApplicationServices.Mappers;
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Each call blocks until the remote call finishes.
    /// </summary>
    internal sealed class LoggerClientAdapter : ILogger
    {
        private readonly ILoggerService _loggerService;

        public LoggerClientAdapter(ILoggerService logger_service)
        {
            _loggerService = logger_service;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull
        {
            // not supported
            return null;
        }

        public bool IsEnabled(LogLevel log_level)
        {
            var request = new IsLogLevelEnabledRequest
            {
                LogLevel = LogLevelMapper.Map(log_level)
            };
            return _loggerService.IsEnabled(request).GetAwaiter().GetResult().IsEnabled;
        }

        public void Log<TState>(LogLevel log_level, EventId event_id, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            var request = new LogMessageRequest
            {
                LogLevel = LogLevelMapper.Map(log_level),
                Message = formatter(state, exception)
            };
            _loggerService.LogMessage(request).GetAwaiter().GetResult();
        }
    }
}
