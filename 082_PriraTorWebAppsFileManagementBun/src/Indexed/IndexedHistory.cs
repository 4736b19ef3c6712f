/*
 * Stores history events in a SQLite table, one row per event, holding the timestamp, the type and
 * the event serialized as UTF-8 text. The constructor creates the table if it is absent, so every
 * later query assumes the table exists. Add serializes an event through the reader into a row.
 * Enumeration loads the rows and deserializes each one back through the same reader, so both
 * directions must share one text format. Count queries the table each time it is read.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Dapper;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;
using Microsoft.Data.Sqlite;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedHistory : IHistory
    {
        private const string SqlCreateTable =
            @"CREATE TABLE IF NOT EXISTS history (timestamp text NOT NULL, type text NOT NULL, data text NOT NULL)";

        private const string SqlGetAll = @"SELECT * FROM history";
        private const string SqlInsertIntoTable = @"INSERT INTO history (timestamp, type, data) VALUES (@Timestamp, @Type, @Data)";
        private const string SqlGetCount = @"SELECT Count(*) from history";
        private static readonly Encoding Encoding = Encoding.UTF8;

        private readonly SqliteConnection _connection;
        private readonly ILog _logger = LogProvider.For<IndexedHistory>();
        private readonly ITypeReader<IHistoryEvent> _reader;

        public IndexedHistory(SqliteConnection connection, ITypeReader<IHistoryEvent> reader)
        {
            _connection = connection;
            _reader = reader;
            // Runs during construction so the table exists before any Add, Count or enumeration
            // uses this connection.
            Initialise();
        }

        private void Initialise()
        {
            _logger.Debug("Initialising history table");
            _logger.Trace(SqlCreateTable);

            var count = _connection.Execute(SqlCreateTable);
            _logger.Debug(count > 0 ? "Created data table" : "Table already exists");
        }

        public IEnumerator<IHistoryEvent> GetEnumerator()
        {
            _logger.Trace(SqlGetAll);
            // Select is deferred, so each row's data text is turned back into an event only when
            // the enumerator reaches it.
            return _connection.Query<HistoryDto>(SqlGetAll).Select(FromDto).GetEnumerator();
        }

        private IHistoryEvent FromDto(HistoryDto dto)
        {
            // The stored text is re-encoded as UTF-8 bytes because the reader consumes a stream;
            // this mirrors the decoding in ToDto.
            using var stream = new MemoryStream(Encoding.GetBytes(dto.Data));
            return _reader.Read(stream);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get
            {
                _logger.Trace(SqlGetCount);
                return _connection.ExecuteScalar<int>(SqlGetCount);
            }
        }

        public void Add(IHistoryEvent @event)
        {
            var dto = ToDto(@event);
            _logger.Debug("Inserting record {dto}", dto);
            
            _logger.Trace(SqlInsertIntoTable);
            // Dapper binds the dto's Timestamp, Type and Data properties to the matching @
            // parameters by name.
            _connection.Execute(SqlInsertIntoTable, dto);
        }

        private HistoryDto ToDto(IHistoryEvent @event)
        {
            string data;
            using (var stream = new MemoryStream())
            {
                _reader.Write(@event, stream);
                stream.Position = 0;

                data = Encoding.GetString(stream.ToArray());
            }

            return new HistoryDto
                   {
                       Type = @event.Type,
                       Data = data,
                       Timestamp = InstantPattern.ExtendedIso.Format(@event.Timestamp)
                   };
        }
    }
}
