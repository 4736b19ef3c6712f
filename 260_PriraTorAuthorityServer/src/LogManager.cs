using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer;

/// <summary>
/// A static class for creating loggers for dependency injection. This will be initialized once in Program.cs and
/// can then be used to create loggers for each class in the application.
/// </summary>
public static class LogManager
{
    /// <summary>
    /// Starts as the null factory so loggers created before Init simply discard output instead of
    /// failing.
    /// </summary>
    private static ILoggerFactory _loggerFactory = NullLoggerFactory.Instance;


    /// <summary>
    /// Call once at startup, before any class whose static logger field is initialised here;
    /// loggers created earlier stay bound to the null factory.
    /// </summary>
    public static void Init(ILoggerFactory logger_factory)
    {
        _loggerFactory = logger_factory;
    }


    /// <summary>
    /// Creates a logger with the specified type.
    /// </summary>
    /// <param name="type">The type of the class that will use the logger.</param>
    /// <returns>The logger instance.</returns>
    /// <remarks>We can never destroy/dispose of this logger since we don't have a where to keep reference to it. (storing it in a member field would have a memory link preventing it from being collected anyway.)</remarks>
    public static ILogger CreateLogger(Type type) => _loggerFactory.CreateLogger(type);


    /// <summary>
    /// Generic form; the category name comes from T, so use it where the type is known at compile
    /// time.
    /// </summary>
    public static ILogger<T> CreateLogger<T>() => _loggerFactory.CreateLogger<T>();
}
