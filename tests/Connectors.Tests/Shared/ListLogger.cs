/*
 * An ILogger that accepts every level and ignores scopes. It appends each entry as "Level:
 * message", followed by the exception text when one is given. Both writing and ToString lock the
 * list, so connector threads can log while a test prints the lines.
 */
using Microsoft.Extensions.Logging;

namespace Connectors.Tests.Shared;

/// <summary>Keeps what a connector logs, so a failing test can show it.</summary>
internal sealed class ListLogger : ILogger
{
    public List<string> Lines { get; } = [];

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel log_level) => true;

    public void Log<TState>(LogLevel log_level, EventId event_id, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        lock (Lines)
        {
            Lines.Add($"{log_level}: {formatter(state, exception)}{(exception is null ? "" : " " + exception)}");
        }
    }

    public override string ToString()
    {
        lock (Lines)
        {
            return string.Join(Environment.NewLine, Lines);
        }
    }
}
