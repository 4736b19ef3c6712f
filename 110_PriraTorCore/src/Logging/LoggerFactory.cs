using Microsoft.Extensions.Logging;
using Serilog;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Provides access to the Serilog logger factory for creating loggers.
    /// </summary>
    public static class LoggerFactory
    {
        /// <summary>
        /// Wraps whatever Log.Logger is when this type is first touched, so Serilog must be
        /// configured before any logger is created here.
        /// </summary>
        static LoggerFactory()
        {
            Instance = new Serilog.Extensions.Logging.SerilogLoggerFactory(Log.Logger);
        }
        
        /// <summary>
        /// Gets a logger factory that is is connected to the OI logging system
        /// </summary>
        public static ILoggerFactory Instance { get; }

        /// <summary>
        /// Creates a new <see cref="ILogger"/> instance using the given category name.
        /// </summary>
        /// <param name="category_name">
        /// The category name for messages produced by the logger.
        /// </param>
        /// <returns>The CreateLogger.</returns>
        public static ILogger CreateLogger(string category_name) => Instance.CreateLogger(category_name);

        /// <summary>
        /// Creates a new <see cref="ILogger"/> instance using the full name of the given type.
        /// </summary>
        /// <typeparam name="T">The type to create the logger for.</typeparam>
        /// <returns>The CreateLogger.</returns>
        public static ILogger<T> CreateLogger<T>() => Instance.CreateLogger<T>();
    }
}
