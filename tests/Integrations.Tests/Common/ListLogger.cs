/*
 * Records each message logged through it, together with its level, so that tests can check what
 * was logged.
 */
using Microsoft.Extensions.Logging;

namespace Integrations.Tests.Common;

/// <summary>Keeps every message logged through it, with its level.</summary>
public sealed class ListLogger : ILogger
{
    public List<(LogLevel Level, string Message)> Entries { get; } = new();

    /// <summary>
    /// Scopes are not tracked, so no scope object is returned.
    /// </summary>
    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    /// <summary>
    /// Every level is enabled, so no message is skipped.
    /// </summary>
    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        => Entries.Add((logLevel, formatter(state, exception)));
}
