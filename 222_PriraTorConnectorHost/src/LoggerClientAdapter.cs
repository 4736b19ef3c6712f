/*
 * Adapts Microsoft's ILogger onto ILoggerService: each IsEnabled check and each Log call becomes a
 * request to that service, with the level converted through LogLevelMapper. Both service calls are
 * waited on with GetAwaiter().GetResult(), so the calling thread blocks until each round trip
 * completes.
 */
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Mappers;
using Microsoft.Extensions.Logging;
using System;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace PriraTor.ConnectorHost
{
    internal sealed class LoggerClientAdapter : ILogger
    {
        private readonly ILoggerService _loggerService;

        public LoggerClientAdapter(ILoggerService logger_service)
        {
            _loggerService = logger_service;
        }

        public IDisposable BeginScope<TState>(TState state)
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
            var result = _loggerService.IsEnabled(request)
                .GetAwaiter()
                .GetResult();
            return result.IsEnabled;
        }

        /// <summary>
        /// Only the level and the formatted text are sent. The event id, and the exception apart
        /// from what the formatter puts into the text, do not reach the service.
        /// </summary>
        public void Log<TState>(LogLevel log_level, EventId event_id, TState state, Exception exception, Func<TState, Exception, string> formatter)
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
