/*
 * Wraps a logging formatter so that each formatted message is the prefix followed by the inner
 * formatter's output; for example, the prefix "[conn1] " and the inner text "started" give
 * "[conn1] started".
 */
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.WebApps.Connectors
{
#pragma warning disable CA1812 // Avoid uninstantiated internal classes
    internal class PrefixedLogMessageFormatter<TState>
#pragma warning restore CA1812 // Avoid uninstantiated internal classes
    {
        private readonly string _prefix;
        private readonly Func<TState, Exception, string> _formatter;

        public PrefixedLogMessageFormatter(string prefix, Func<TState, Exception, string> formatter)
        {
            _prefix = prefix;
            _formatter = formatter;
        }

        public string Format(TState state, Exception exception)
        {
            var inner = _formatter(state, exception);

            // String concatenation treats a null prefix or a null inner result as empty.
            return _prefix + inner;
        }
    }
}
