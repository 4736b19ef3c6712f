/*
 * Keeps an archive's metadata collection in memory and persists it as the root entry metadata.xml.
 * The constructor tries to parse that entry with the supplied reader, and falls back to an empty
 * MetadataCollection when the entry is absent. Every read and edit goes to the in-memory
 * collection. Nothing reaches the archive until Flush writes the whole collection back through the
 * same reader, creating the entry on first write.
 */
using PriraTor.WebApps.Bundle.Index.Values;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;
using System.Collections.Generic;
using PriraTor.Abstractions.Archive;
using PriraTor.WebApps.Metadata.Values;


namespace PriraTor.WebApps.FileManagement.Bundle.Archive
{
    internal class ArchiveArtefactMetadataCollectionProxy : IMetadataCollection
    {
        #region Privates

        private readonly IArchiveProxy _archive;
        private readonly ITypeReader<IMetadataCollection> _xmlReader;
        private readonly ILog _logger = LogProvider.For<ArchiveArtefactMetadataCollectionProxy>();

        /// <summary>
        /// Never null after construction: Load assigns it, the constructor falls back to an empty
        /// collection, and Set rejects null.
        /// </summary>
        private IMetadataCollection _metadata;

        /// <summary>
        /// Looked up by this exact name at the archive root, so both Load and Flush must use the
        /// same constant.
        /// </summary>
        private const string MetadataFileName = "metadata.xml";

        #endregion

        #region Constructors

        public ArchiveArtefactMetadataCollectionProxy(IArchiveProxy archive, ITypeReader<IMetadataCollection> xmlReader,
            bool @readonly = false)
        {
            _archive = archive ?? throw new System.ArgumentNullException(nameof(archive));
            _xmlReader = xmlReader ?? throw new System.ArgumentNullException(nameof(xmlReader));

            // A missing entry yields an empty collection, but a reader failure while parsing
            // propagates out of the constructor, because Load does not catch it.
            if (!Load()) _metadata = new MetadataCollection();
        }

        #endregion

        #region Privates

        private IArchiveEntryProxy GetEntry() => _archive.GetEntry(MetadataFileName);

        private bool Load()
        {
            _logger.Debug("Attempting to load existing metadata from archive");

            var entry = _archive.GetEntry(MetadataFileName);

            if (entry == null)
            {
                _logger.Debug("Failed to find existing metadata file: {0}", MetadataFileName);

                return false;
            }

            _logger.Trace("Opening {0}", entry.FullName);

            // The stream is disposed before Load returns, so the entry is not left open after
            // parsing.
            using (var stream = entry.Open())
            {
                _logger.Trace("Parsing with reader: {0}", _xmlReader.GetType().FullName);

                _metadata = _xmlReader.Read(stream);
            }

            _logger.Trace("Successfully parsed metadata file {0}", entry.FullName);

            return true;
        }

        #endregion

        #region Implementation of IReadOnlyMetadataCollection

        public IReadOnlyCollection<IMetaDataItem> Values => _metadata.Values;

        public IEnumerator<IMetaDataItem> GetEnumerator()
        {
            return _metadata.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_metadata).GetEnumerator();
        }

        public int Count => _metadata.Count;

        /// <summary>
        /// Both get and set behave exactly as the wrapped collection defines them; this proxy adds
        /// no checks of its own.
        /// </summary>
        public IMetaDataItem this[string id]
        {
            get => _metadata[id];
            set => _metadata[id] = value;
        }

        #endregion

        #region Implementation of IWriteOnlyMetadataCollection

        public void Add(IMetaDataItem metadata)
        {
            _metadata.Add(metadata);
        }

        public void Remove(string id)
        {
            _metadata.Remove(id);
        }

        public void Remove(IMetaDataItem item)
        {
            _metadata.Remove(item);
        }

        #endregion

        #region Implementation of IMetaDataCollection

        public void RemoveAll()
        {
            _metadata.RemoveAll();
        }

        public void Flush()
        {
            _logger.Debug("Flushing archive metadata");

            var entry = GetEntry() ?? CreateEntry();

            using (var stream = entry.Open())
            {
                _logger.Debug("Opened archive entry {0}", entry.FullName);

                // The full collection is serialised on every flush, not just the changes, so
                // whatever is held at this moment becomes the stored metadata.
                _xmlReader.Write(_metadata, stream);
            }

            _logger.Debug("Metadata flushed successfully");
        }

        private IArchiveEntryProxy CreateEntry() => _archive.CreateEntry(MetadataFileName);

        /// <summary>
        /// Replaces the held collection by reference. Later edits through this proxy therefore
        /// change the passed-in object, and nothing is written to the archive until Flush.
        /// </summary>
        public void Set(IMetadataCollection value) => _metadata = value ?? throw new System.ArgumentNullException(nameof(value));

        #endregion
    }
}
