using System;
using Serilog;
using Serilog.Context;

namespace PriraTor.WebApps.Logging
{
    /// <summary>
    /// The log the web-app libraries write to. Messages are templates: "{0}" or "{name}"
    /// placeholders take the arguments in order.
    /// </summary>
    public interface ILog
    {
        void Trace(string message, params object[] args);
        void Trace(Exception exception, string message, params object[] args);
        void Debug(string message, params object[] args);
        void Debug(Exception exception, string message, params object[] args);
        void Debug(Func<string> message);
        void Info(string message, params object[] args);
        void Info(Exception exception, string message, params object[] args);
        void Warn(string message, params object[] args);
        void Warn(Exception exception, string message, params object[] args);
        void Error(string message, params object[] args);
        void Error(Exception exception, string message, params object[] args);
    }

    /// <summary>
    /// Hands out logs named after a class; they write through Serilog's shared logger, so the host
    /// decides where the messages go.
    /// </summary>
    public static class LogProvider
    {
        public static ILog For<T>() => new SerilogLog(Log.ForContext<T>());

        /// <summary>
        /// Tags every message written until the result is disposed with the given context name.
        /// </summary>
        public static IDisposable OpenNestedContext(string message) => LogContext.PushProperty("NestedContext", message);

        private sealed class SerilogLog : ILog
        {
            private readonly ILogger _logger;

            public SerilogLog(ILogger logger) => _logger = logger;

            public void Trace(string message, params object[] args) => _logger.Verbose(message, args);
            public void Trace(Exception exception, string message, params object[] args) => _logger.Verbose(exception, message, args);
            public void Debug(string message, params object[] args) => _logger.Debug(message, args);
            public void Debug(Exception exception, string message, params object[] args) => _logger.Debug(exception, message, args);
            public void Debug(Func<string> message) => _logger.Debug("{Message}", message());
            public void Info(string message, params object[] args) => _logger.Information(message, args);
            public void Info(Exception exception, string message, params object[] args) => _logger.Information(exception, message, args);
            public void Warn(string message, params object[] args) => _logger.Warning(message, args);
            public void Warn(Exception exception, string message, params object[] args) => _logger.Warning(exception, message, args);
            public void Error(string message, params object[] args) => _logger.Error(message, args);
            public void Error(Exception exception, string message, params object[] args) => _logger.Error(exception, message, args);
        }
    }
}
