using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors;

/// <summary>
/// The logger handed to a connector: writes to the host's logger with the connector's id in front
/// of each message.
/// </summary>
public class ConnectorLogger : ILogger
{
    private readonly string _prefix;
    private readonly ILogger _logger;

    public ConnectorLogger(string connectorId, ILogger logger)
    {
        _prefix = $"[{connectorId}] ";
        _logger = logger;
    }

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => _logger.BeginScope(state);

    public bool IsEnabled(LogLevel logLevel) => _logger.IsEnabled(logLevel);

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        var prefixed = new PrefixedLogMessageFormatter<TState>(_prefix, formatter!);
        _logger.Log(logLevel, eventId, state, exception, prefixed.Format!);
    }
}
