/*
 * Keeps a bundle's metadata items in an in-memory list that is loaded once from the SQLite
 * metadata table. The injected type reader turns each row's value text into an item. Add, Remove,
 * Set and the indexer change only the list. Dispose calls Flush, which inside one transaction
 * deletes every row and then inserts each item serialised by the same reader. The table is
 * therefore replaced wholesale with whatever the list holds at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Dapper;
using PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedMetadataCollection : IDisposable, IMetadataCollection
    {
        private readonly ILog _logger = LogProvider.For<IndexedMetadataCollection>();
        private readonly SqliteConnection _connection;
        private readonly ITypeReader<IMetaDataItem> _metadataConverter;
        private IList<IMetaDataItem> _metadata;
        private Encoding _encoding;

        private const string SqlDropMetadata = "DELETE FROM metadata";
        private const string SqlInsertMetadataItem = "INSERT INTO metadata (id, value) VALUES (@Id, @Value)";

        public IndexedMetadataCollection(SqliteConnection connection, ITypeReader<IMetaDataItem> metadataConverter)
        {
            _connection = connection;
            _metadataConverter = metadataConverter;
            Initialise();
        }

        private void Initialise()
        {
            _logger.Debug("Initialising metadata collection");
            var created = _connection.Execute(
                "CREATE TABLE IF NOT EXISTS metadata (id text PRIMARY KEY, value text NOT NULL)");
            _logger.Debug(created > 0 ? "Created metadata table" : "Metadata table already exists");

            _logger.Debug("Mapping metadata.");
            // ToList reads every row before returning and gives the mutable list that all later
            // edits work on.
            _metadata = _connection
                .Query<MetadataDto>("SELECT * FROM metadata").Select(ReadDto)
                .ToList();

            _logger.Debug($"{_metadata.Count} entries recovered");
        }

        private IMetaDataItem ReadDto(MetadataDto dto)
        {
            // The stored text is encoded as UTF-8 bytes, because the converter reads from a
            // stream, not from a string.
            _encoding = System.Text.Encoding.UTF8;
            using MemoryStream stream = new MemoryStream(_encoding.GetBytes(dto.Value));
            _logger.Trace("Id: " + dto.Id + ". Value: " + dto.Value);
            return _metadataConverter.Read(stream);
        }

        private MetadataDto WriteDto(IMetaDataItem item)
        {
            using MemoryStream stream = new MemoryStream();
            _metadataConverter.Write(item, stream);
            // Rewinding is needed here: without it ReadToEnd would start at the end of what was
            // written and return an empty string.
            stream.Position = 0;

            using StreamReader reader = new StreamReader(stream);
            var dto = new MetadataDto()
            {
                Id = item.Id,
                Value = reader.ReadToEnd()
            };
            
            _logger.Trace("Id: " + dto.Id + ". Value: " + dto.Value);
            return dto;
        }

        public void Set(IMetadataCollection value)
        {
            // The items are copied into a new list, so later changes to the source collection do
            // not affect this one.
            _metadata = value.ToList();
        }

        public void Dispose()
        {
            Flush();
        }

        private void Flush()
        {
            _logger.Debug("Flushing metadata file");
            using (LogProvider.OpenNestedContext("SQLite"))
            {
                // The connection is opened only for the flush and closed afterwards.
                _connection.Open();
                using (var transaction = _connection.BeginTransaction())
                {
                    // Deleting and reinserting in the same transaction means readers never see a
                    // half-written table once the commit succeeds.
                    _connection.Execute(SqlDropMetadata, transaction: transaction);
                    _logger.Trace(SqlDropMetadata);
                    // Two items with the same id would break the primary key and abort the commit,
                    // leaving the table as it was before the delete.
                    foreach (var dto in _metadata.Select(WriteDto))
                    {
                        _logger.Trace(SqlInsertMetadataItem);
                        _connection.Execute(SqlInsertMetadataItem, dto, transaction);
                    }

                    // If this line is not reached, disposing the transaction rolls back both the
                    // delete and the inserts.
                    transaction.Commit();
                }

                _connection.Close();
            }
        }

        /// <summary>
        /// Returns a snapshot copy, so later edits do not show up in a collection already handed
        /// out.
        /// </summary>
        public IReadOnlyCollection<IMetaDataItem> Values => new List<IMetaDataItem>(_metadata).AsReadOnly();

        public IEnumerator<IMetaDataItem> GetEnumerator()
        {
            // Enumerates the live list, so adding or removing items during a foreach makes the
            // enumerator throw.
            return _metadata.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _metadata.Count;

        /// <summary>
        /// The getter throws if more than one item shares the id; the setter replaces the item with
        /// that id, or appends if there is none.
        /// </summary>
        public IMetaDataItem this[string id]
        {
            get { return _metadata.SingleOrDefault(item => item.Id == id); }
            set
            {
                var existing = _metadata.SingleOrDefault(item => item.Id == id);
                if (existing != null) _metadata[_metadata.IndexOf(existing)] = value;
                else _metadata.Add(value);
            }
        }


        public void Add(IMetaDataItem item)
        {
            _logger.Debug("Addming " + item.Id);
            // Unlike the indexer setter, which replaces an existing item, Add refuses an id that
            // is already present.
            if (_metadata.Any(i => string.Equals(i.Id, item.Id, StringComparison.InvariantCulture)))
                throw new ArgumentException("Metadata item id already exists");
                
            _metadata.Add(item);
        }

        public void Remove(string id)
        {
            // An unknown id returns quietly, while two items sharing the id make SingleOrDefault
            // throw.
            var dataItem = _metadata.SingleOrDefault(dataItem => dataItem.Id == id);
            if (dataItem == null) return;

            Remove(dataItem);
        }

        public void Remove(IMetaDataItem item)
        {
            _logger.Debug("Removing " + item.Id, item);
            // Uses the list's equality for the item, so only a matching instance is removed, and
            // only the first one.
            _metadata.Remove(item);
        }


        public void RemoveAll()
        {
            // Clears only the list; the table is emptied at the next flush.
            _metadata.Clear();
        }
    }
}
