// Stand-in for the Serilog.Sinks.AzureBlobStorage package (not served here), with only the member that
// the indexing app's (056) pre-processing job loggers call. The work is handed to Azure.Storage.Blobs:
// events are formatted with the output template, held in memory and appended to an append blob in the
// named container (both made when missing) every period, whenever the batch limit is reached, and when
// the logger is disposed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Specialized;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Serilog
{
    public static class LoggerConfigurationAzureBlobStorageExtensions
    {
        public static LoggerConfiguration AzureBlobStorage(this LoggerSinkConfiguration loggerConfiguration,
            BlobServiceClient blobServiceClient, LogEventLevel restrictedToMinimumLevel, string storageContainerName,
            string storageFileName, string outputTemplate, TimeSpan? period = null, int? batchPostingLimit = null)
        {
            var sink = new Serilog.Sinks.AzureBlobStorage.AzureBlobStorageSink(
                blobServiceClient.GetBlobContainerClient(storageContainerName), storageFileName,
                new MessageTemplateTextFormatter(outputTemplate), period ?? TimeSpan.FromSeconds(2), batchPostingLimit ?? 50);
            return loggerConfiguration.Sink(sink, restrictedToMinimumLevel);
        }
    }
}

namespace Serilog.Sinks.AzureBlobStorage
{
    internal sealed class AzureBlobStorageSink : ILogEventSink, IDisposable
    {
        private readonly BlobContainerClient _container;
        private readonly string _blobName;
        private readonly MessageTemplateTextFormatter _formatter;
        private readonly int _batchPostingLimit;
        private readonly List<string> _pending = new();
        private readonly object _lock = new();
        private readonly Timer _timer;

        public AzureBlobStorageSink(BlobContainerClient container, string blobName, MessageTemplateTextFormatter formatter,
            TimeSpan period, int batchPostingLimit)
        {
            _container = container;
            _blobName = blobName;
            _formatter = formatter;
            _batchPostingLimit = batchPostingLimit;
            _timer = new Timer(_ => Flush(), null, period, period);
        }

        public void Emit(LogEvent logEvent)
        {
            var writer = new StringWriter();
            _formatter.Format(logEvent, writer);
            bool full;
            lock (_lock)
            {
                _pending.Add(writer.ToString());
                full = _pending.Count >= _batchPostingLimit;
            }
            if (full) Flush();
        }

        private void Flush()
        {
            string text;
            lock (_lock)
            {
                if (_pending.Count == 0) return;
                text = string.Concat(_pending);
                _pending.Clear();
            }

            try
            {
                _container.CreateIfNotExists();
                // The blob name is used exactly as given, so every flush appends to that one blob.
                // The package instead fills date tokens such as {yyyy}, {MM} and {dd} in
                // storageFileName, and so starts a new blob as the date changes.
                var blob = _container.GetAppendBlobClient(_blobName);
                blob.CreateIfNotExists();
                using var content = new MemoryStream(Encoding.UTF8.GetBytes(text));
                blob.AppendBlock(content);
            }
            catch (Exception e)
            {
                Serilog.Debugging.SelfLog.WriteLine("Failed to write log events to blob {0}: {1}", _blobName, e);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
            Flush();
        }
    }
}
