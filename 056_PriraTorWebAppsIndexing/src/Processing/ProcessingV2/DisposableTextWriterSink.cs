using System;
using System.IO;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    /// <summary>
    /// Writes each event to the job's log file as it comes, flushed so readers see it at once; the
    /// writer (and its file) is closed when the job's logger is disposed.
    /// </summary>
    public sealed class DisposableTextWriterSink : ILogEventSink, IDisposable
    {
        private readonly TextWriter _writer;
        private readonly ITextFormatter _formatter;
        private readonly object _lock = new object();

        public DisposableTextWriterSink(TextWriter writer, ITextFormatter formatter)
        {
            _writer = writer;
            _formatter = formatter;
        }

        public void Emit(LogEvent logEvent)
        {
            lock (_lock)
            {
                _formatter.Format(logEvent, _writer);
                _writer.Flush();
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _writer.Dispose();
            }
        }
    }
}
