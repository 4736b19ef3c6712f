using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Manifest;

// This wrapper allows us to prefix the messages that go into the connector log with the name of the connector
// (actually its ID), which helps to disambiguate messages from multiple connectors.

public class ConnectorLogger : ILogger
{
    private readonly ILogger _logger;
    private readonly string _messagePrefix;

    public ConnectorLogger(string connector_id, ILogger logger)
    {
        _logger = logger;
        // For example, the id "scan" yields the prefix "#scan: ".
        _messagePrefix = $"#{connector_id}: ";
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Try to prefix the original format for structured log templates (which is the format that
        // gets used in the log output):

        if (state is IEnumerable<KeyValuePair<string, object>> e)
        {
            var prefixed_enumerable = PrefixOriginalFormat(e);
            
            // The rebuilt state is a different type from TState, so the original formatter has to
            // be called with the untouched original state.
            var passthru_formatter = new PassthruFormatter<TState>(state, new PrefixedFormatter<TState>(_messagePrefix, formatter).Format);

            // The formatted message gets the prefix on this path too, as well as the template.
            _logger.Log(logLevel, eventId, prefixed_enumerable, exception,
                passthru_formatter.Format<IEnumerable<KeyValuePair<string, object>>>);
        }
        else
        {
            // Uses the passed formatter, with the prefix added to its output:

            var prefixed_formatter = new PrefixedFormatter<TState>(_messagePrefix, formatter);

            // Unstructured state keeps its type, so wrapping the formatter output is enough.
            _logger.Log(logLevel, eventId, state, exception, prefixed_formatter.Format);
        }
    }

    /// <summary>
    /// Lazily yields every pair unchanged except "{OriginalFormat}", whose string value gets the
    /// prefix; state without that key passes through unprefixed.
    /// </summary>
    private IEnumerable<KeyValuePair<string, object>> PrefixOriginalFormat(
        IEnumerable<KeyValuePair<string, object>> enumerable)
    {
        foreach (var original_pair in enumerable)
        {
            if (original_pair.Key == "{OriginalFormat}" && original_pair.Value is string original_format)
            {
                var prefixed_format = _messagePrefix + original_format;

                yield return new KeyValuePair<string, object>("{OriginalFormat}", prefixed_format);
            }
            else
            {
                yield return original_pair;
            }
        }
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return _logger.IsEnabled(logLevel);
    }

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull
    {
        return _logger.BeginScope(state);
    }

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
            var formatted = _formatter(state, exception);

            return _prefix + formatted;
        }
    }
    
    // Sometimes the type of TState will be changed after prefixing the original format,
    // which can cause an error if we pass to the original formatter function:
    
    private class PassthruFormatter<TState>
    {
        private readonly TState _state;
        private readonly Func<TState, Exception?, string> _formatter;

        public PassthruFormatter(TState state, Func<TState, Exception?, string> formatter)
        {
            _state = state;
            _formatter = formatter;
        }

        /// <summary>
        /// Ignores the state it is given and formats the captured original state instead.
        /// </summary>
        public string Format<TOtherState>(TOtherState _, Exception? exception)
        {
            return _formatter(_state, exception);
        }
    }
}
