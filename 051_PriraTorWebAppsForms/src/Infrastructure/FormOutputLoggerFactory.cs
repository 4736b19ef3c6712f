/*
 * Gives each form output its own logger provider. Whatever is logged through it goes both to the
 * global Serilog logger and, in batches, to that output's log file in the repository. ForOutput
 * first makes sure the log file exists. It then wires a private batching sink that formats events
 * as text lines and hands them to the repository's Log method.
 */
using Microsoft.Extensions.Logging;

using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Extensions.Logging;
using Serilog.Formatting.Display;

namespace PriraTor.WebApps.Forms.Infrastructure;

public class FormOutputLoggerFactory : IFormOutputLoggerFactory
{
    private readonly IFormOutputRepository _repository;

    public FormOutputLoggerFactory(IFormOutputRepository repository)
    {
        _repository = repository;
    }

    public ILoggerProvider ForOutput(string pageId, Guid formId, Guid formOutputId)
    {
        _repository.CreateLog(pageId, formId, formOutputId);
        // The sink keeps the three keys so every batch is written to the same output's log.
        var sink = new SerilogFlushingSink(pageId, formId, formOutputId, _repository);
        // A batch is flushed once 100 events have queued or 10 seconds have passed, whichever
        // comes first.
        var options = new Serilog.Configuration.BatchingOptions
        {
            BatchSizeLimit = 100,
            BufferingTimeLimit = TimeSpan.FromSeconds(10)
        };

        // Debug is the lowest level kept, so Verbose events are dropped before they reach either
        // target.
        var logger = new LoggerConfiguration()
                     .WriteTo.Logger(Log.Logger)
                     .WriteTo.Sink(sink, options)
                     .MinimumLevel.Debug()
                     .CreateLogger();
        // Passing true makes the provider dispose the logger when the provider itself is disposed,
        // which also ends the batching sink.
        ILoggerProvider provider = new SerilogLoggerProvider(logger, true);

        return provider;
    }

    private class SerilogFlushingSink : IBatchedLogEventSink
    {
        private readonly IFormOutputRepository _repository;
        private readonly Guid _formId;
        private readonly Guid _formOutputId;
        private readonly string _pageId;

        private static MessageTemplateTextFormatter createFormatter()
        {
            // Produces lines such as "[14:05:09 INF] Started", with any exception text written
            // straight after the message.
            const string template = "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{Exception}";

            return new MessageTemplateTextFormatter(template, System.Globalization.CultureInfo.InvariantCulture);
        }

        private readonly MessageTemplateTextFormatter _formatter = createFormatter();

        public SerilogFlushingSink(string pageId, Guid formId, Guid formOutputId,
                                   IFormOutputRepository repository)
        {
            _pageId = pageId;
            _formId = formId;
            _repository = repository;
            _formOutputId = formOutputId;
        }

        /// <summary>
        /// Each event is rendered into a fresh buffer, so the formatted strings of one batch stay
        /// separate.
        /// </summary>
        string getMessage(LogEvent @event)
        {
            var writer = new StringWriter(new System.Text.StringBuilder());
            _formatter.Format(@event, writer);

            return writer.ToString();
        }

        public Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            // The repository's Task<bool> is returned as a plain Task, so a false result from a
            // failed write is not seen by the batching code.
            return _repository
                .Log(_pageId, _formId, _formOutputId,
                     batch.Select(getMessage).ToArray());
        }

        public Task OnEmptyBatchAsync()
        {
            // Nothing is queued, so there is nothing to write.
            return Task.CompletedTask;
        }
    }
}
