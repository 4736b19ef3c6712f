/*
 * Builds a per-job Serilog logger that sends every event to the global Log.Logger and also batches
 * events into an hourly cleanup log file. ForCleanup turns the given time into an hour-level
 * timestamp, creates the file sink for it and wraps that sink with batching options. The sink then
 * appends each batch to a "cleanup-{timestamp}.log" file under a fixed directory, so loggers made
 * within the same hour share one file.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Display;

namespace PriraTor.WebApps.Indexing.Cleaner
{
    // Help integrate Serilog with the Batching flush feature provided by IJob scheduling. The default Serilog feature is too
    // aggressive to work reliably in a always-running service situation.
    // see https://github.com/serilog/serilog/commit/cc6c392fdde866cefb93bc21482b37d88de53e15
    // https://github.com/serilog/serilog/pull/1297
    // https://github.com/serilog/serilog-sinks-periodicbatching
    internal static class CleanupLoggerFactory
    {
        public static ILogger ForCleanup<T>(DateTimeOffset dateTime, IFileSystem _fileSystem)
        {
            // The "yyyy-MM-dd-HH" format drops minutes, so times of 14:05 and 14:55 on the same
            // day give the same "-14" suffix and the same file.
            var sink = createSinkForJob(
                dateTime.ToString("yyyy-MM-dd-HH"),
                _fileSystem);

            // Serilog emits a batch once 100 events are queued or 10 seconds have passed,
            // whichever comes first.
            var batchingOptions = new BatchingOptions
            {
                BatchSizeLimit = 100,
                BufferingTimeLimit = TimeSpan.FromSeconds(10)
            };

            // ForContext<T> tags each event with T's type name as its SourceContext.
            return new LoggerConfiguration()
                .WriteTo.Logger(Log.Logger)
                .WriteTo.Sink(sink, batchingOptions)
                .MinimumLevel.Debug()
                .CreateLogger().ForContext<T>();
        }

        private static IBatchedLogEventSink createSinkForJob(string timestamp, IFileSystem fileSystem)
        {
            return new SerilogFlushingSink(timestamp, fileSystem);
        }

        private class SerilogFlushingSink : IBatchedLogEventSink
        {
            private readonly IFileSystem _fileSystem;
            private readonly string _timestamp;

            private static MessageTemplateTextFormatter createFormatter()
            {
                // Lines come out like "[14:05:09 INF] message", with the level as three upper-case
                // letters and any exception appended. The invariant culture keeps the output the
                // same on every machine locale.
                return new("[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{Exception}", CultureInfo.InvariantCulture);
            }

            private readonly ITextFormatter _formatter = createFormatter();
            private static readonly string LoggerDirectory = "~/App_Data/_internal/indexing/cleanup";

            public SerilogFlushingSink(string timestamp, IFileSystem fileSystem)
            {
                _timestamp = timestamp;
                _fileSystem = fileSystem;
                // The directory is created once, when the sink is built, so EmitBatchAsync can
                // open the file without checking the folder. CreateDirectory does nothing if the
                // folder already exists.
                _fileSystem.Directory.CreateDirectory(LoggerDirectory);
            }

            private string getMessage(LogEvent @event)
            {
                // Each event is rendered into its own buffer, giving one string per log line.
                var writer = new StringWriter(new StringBuilder());
                _formatter.Format(@event, writer);
                return writer.ToString();
            }

            async Task IBatchedLogEventSink.EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
            {
                var file = _fileSystem.FileInfo.FromFileName(Path.Combine(
                    LoggerDirectory,
                    $"cleanup-{_timestamp}.log"));
                // Create returns an open stream, which is disposed at once so the Open call below
                // can take the file.
                if (!file.Exists) file.Create().Dispose();

                // This token limits the wait for a read-only file to 30 seconds.
                var timeout = new CancellationTokenSource();
                timeout.CancelAfter(TimeSpan.FromSeconds(30));

                // hang out until the file gets freed
                while (file.IsReadOnly)
                {
                    // The file's read-only flag is checked again every 100 ms.
                    await Task.Delay(100, timeout.Token);
                    if (timeout.IsCancellationRequested) return;
                }

                try
                {
                    // Append mode adds each batch after the earlier ones, so all batches for the
                    // hour build up in one file.
                    using var fs = file?.Open(FileMode.Append, FileAccess.Write);
                    using var sw = new StreamWriter(fs);
                    foreach (var item in batch)
                    {
                        // Events are written one per line, in batch order.
                        await sw.WriteLineAsync(getMessage(item));
                    }
                }
                catch (Exception)
                {
                    // swallow exception and try to let it close out
                    // so the JobRunner can go ahead and start running other tasks
                }
                finally
                {
                    // The timeout source is disposed whether the write succeeded or threw.
                    timeout.Dispose();
                }
            }
        }
    }
}
