/*
 * Keeps a bundle's history events in memory and stores them as the "history.xml" entry of an
 * archive. Construction loads at once: the entry is read through the given type reader, or an
 * empty History is started when the archive has no such entry. Add, Count and enumeration all act
 * on that in-memory history only. The archive changes only when Flush writes the whole history
 * back into the same entry, creating it on the first flush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Abstractions.Archive;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive
{
    internal class ArchiveHistory : IHistory
    {
        public ArchiveHistory(IArchiveProxy archive, ITypeReader<IHistory> xmlHistoryReader, bool @readonly = false, ILog? logger = null)
        {
            // The field initializer has already run, so a null logger argument leaves the
            // LogProvider default in place.
            _logger = logger ?? _logger;
            _archive = archive ?? throw new ArgumentNullException(nameof(archive));
            _xmlHistoryReader = xmlHistoryReader ?? throw new ArgumentNullException(nameof(xmlHistoryReader));
            // Loading in the constructor means _history is set before any other member can reach
            // it.
            Load();
        }

        private void Load()
        {
            _logger.Debug("Loading history from archive");
            _logger.Trace("File: {0}", HistoryFileName);
            var entry = _archive.GetEntry(HistoryFileName);
            if (entry is null)
            {
                _logger.Debug("History file not found. Creating new instance");
                _history = new History();
                return;
            }

            using var stream = entry.Open();
            _logger.Trace("Reading existing file");
            _history = _xmlHistoryReader.Read(stream);
        }

        public void Flush()
        {
            _logger.Debug("Flushing history file");
            // Reusing an existing entry, or creating it only when absent, makes repeated flushes
            // write to one entry instead of adding a second one with the same name.
            var file = _archive.GetEntry(HistoryFileName) ??
                       _archive.CreateEntry(HistoryFileName);
            _logger.Trace("Archive history file : {FullName}", file.FullName);
            using var stream = file.Open();
            _logger.Trace("Stream opened. Writing...");
            _xmlHistoryReader.Write(_history, stream);
            _logger.Trace("Wrote {bytes} bytes", stream.Length);
            _logger.Debug("Successfully flushed history file to archive");
        }

        public IEnumerator<IHistoryEvent> GetEnumerator()
        {
            return _history.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_history).GetEnumerator();
        }

        public int Count => _history.Count;

        public void Add(IHistoryEvent @event)
        {
            _history.Add(@event);
        }

        private readonly ILog _logger = LogProvider.For<ArchiveHistory>();
        private readonly IArchiveProxy _archive;
        private readonly ITypeReader<IHistory> _xmlHistoryReader;
        private IHistory? _history;
        public const string HistoryFileName = "history.xml";
    }
}
