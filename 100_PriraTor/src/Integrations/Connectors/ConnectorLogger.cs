using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Integrations.Connectors
{
  /// <summary>
  /// Connector logger which prefixes all log messages
  /// </summary>
  public class ConnectorLogger : ILogger
  {
    private readonly ILogger _logger;
    private readonly string _messagePrefix;

    public ConnectorLogger(string connector_id, ILogger logger)
    {
      _logger = logger;
      // For example, the id abc gives the prefix "#abc: ".
      _messagePrefix = $"#{connector_id}: ";
    }

    /// <summary>
    /// Logs a message
    /// </summary>
    /// <typeparam name="TState">Content</typeparam>
    /// <param name="logLevel">Log Level</param>
    /// <param name="eventId">Event ID <see cref="Microsoft.Extensions.Logging.EventId"/></param>
    /// <param name="state">Content Message (or Object)</param>
    /// <param name="exception">Exception</param>
    /// <param name="formatter">Message Formatter</param>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
      // Structured state is rewritten so the message template carries the prefix and the
      // structured properties stay intact.
      if (state is IEnumerable<KeyValuePair<string, object?>> log_state)
      {
        // Both the state and the formatter are replaced, because the new enumerable no longer has
        // the original TState type.
        _logger.Log
        (
          logLevel,
          eventId,
          PrefixOriginalFormat(log_state),
          exception,
          new PassthruFormatter<TState>(state, new PrefixedFormatter<TState>(_messagePrefix, formatter).Format).Format
        );
      }
      else
      {
        // Unstructured state cannot have its template rewritten, so only the formatted text gets
        // the prefix.
        _logger.Log
        (
          logLevel,
          eventId,
          state,
          exception,
          new PrefixedFormatter<TState>(_messagePrefix, formatter).Format
        );
      }
    }

    private IEnumerable<KeyValuePair<string, object?>> PrefixOriginalFormat(IEnumerable<KeyValuePair<string, object?>> enumerable)
    {
      foreach (var pair in enumerable)
      {
        // Only the {OriginalFormat} entry changes; every other pair passes through unchanged.
        if (pair.Key == "{OriginalFormat}" && pair.Value is string message)
        {
          var prefixed_message = _messagePrefix + message;
          yield return new KeyValuePair<string, object?>("{OriginalFormat}", prefixed_message);
        }
        else
        {
          yield return pair;
        }
      }
    }

    /// <summary>
    /// Check if logger is enabled
    /// </summary>
    /// <param name="logLevel">Log levels <see cref="Microsoft.Extensions.Logging.LogLevel"/></param>
    public bool IsEnabled(LogLevel logLevel)
    => _logger.IsEnabled(logLevel);

    /// <summary>
    /// Create logging scope
    /// </summary>
    /// <typeparam name="TState">Content</typeparam>
    /// <param name="state">Scope Identifier or State (Optional)</param>
    public IDisposable BeginScope<TState>(TState state)
    => _logger.BeginScope(state);

    /// <summary>
    /// Wraps a formatter so the prefix is added to whatever text it produces.
    /// </summary>
    private class PrefixedFormatter<TState>
    {
      private readonly string _prefix;
      private readonly Func<TState, Exception?, string> _formatter;

      public PrefixedFormatter(string prefix, Func<TState, Exception?, string> formatter)
      {
        _prefix = prefix;
        _formatter = formatter;
      }

      public string Format(TState state, Exception? exception)
      {
        var result = _formatter(state, exception);
        return _prefix + result;
      }
    }

    /// <summary>
    /// Ignores the state it is given and formats the original captured state, whose template
    /// carries no prefix, so any prefix in the text must come from the wrapped formatter.
    /// </summary>
    private class PassthruFormatter<TState>
    {
      private readonly TState _state;
      private readonly Func<TState, Exception?, string> _formatter;

      public PassthruFormatter(TState state, Func<TState, Exception?, string> formatter)
      {
        _state = state;
        _formatter = formatter;
      }

      public string Format<TOtherState>(TOtherState _, Exception? exception)
      {
        return _formatter(_state, exception);
      }
    }
  }
}
