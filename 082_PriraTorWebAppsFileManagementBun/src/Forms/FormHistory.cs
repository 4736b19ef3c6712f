/*
 * Keeps a log of history events in a SQLite table named history, creating the table when the
 * object is constructed. Add turns each event into a row: the type reader writes the event to a
 * stream, those bytes are decoded as UTF-8 text, and the text is stored with the event type and a
 * timestamp string. Enumerating reads every row and rebuilds each event from its text with the
 * same reader, so writing and reading have to use matching formats. Count asks the database each
 * time it is read.
 */
using System.Data;
using System.Text;
using Dapper;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;
using Microsoft.Data.Sqlite;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms;

public class FormHistory : IHistory
{
    private const string SqlCreateTable = "CREATE TABLE IF NOT EXISTS history (timestamp text NOT NULL, type text NOT NULL, data text NOT NULL)";
    private const string SqlGetAll      = "SELECT * FROM history";
    private const string SqlInsertIntoTable = "INSERT INTO history (timestamp, type, data) VALUES (@Timestamp, @Type, @Data)";
    private const string SqlGetCount = "SELECT Count(*) from history";
        
    private readonly SqliteConnection _connection;
    private readonly ITypeReader<IHistoryEvent> _reader;
    
    public FormHistory(SqliteConnection connection, ITypeReader<IHistoryEvent> reader)
    {
        _connection = connection;
        _reader = reader;
        // Runs in the constructor so the table exists before any query or insert.
        Initialise();
    }
    
    private static readonly System.Text.Encoding Encoding = System.Text.Encoding.UTF8;
    private readonly ILog _logger = LogProvider.For<FormHistory>();
        
    private void Initialise()
    {
        _logger.Debug("Initialising history table");
        _logger.Trace(SqlCreateTable);
        var result = _connection.Execute(SqlCreateTable);
        _logger.Debug(result > 0 ? "Created data table" : "Table already exists");
    }
    
    public IEnumerator<IHistoryEvent> GetEnumerator()
    {
        _logger.Trace(SqlGetAll);
        // With buffered set, all rows are loaded before enumeration starts, but each event is only
        // rebuilt when Select reaches its row.
        return _connection.Query<HistoryDto>(SqlGetAll, buffered: true).Select(FromDto).GetEnumerator();
    }

    private IHistoryEvent FromDto(HistoryDto dto)
    {
        // Turns the stored text back into UTF-8 bytes for the reader.
        using var keyStream = new MemoryStream(Encoding.GetBytes(dto.Data));
        return _reader.Read(keyStream);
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
            // Nothing is cached, so each read of Count runs a new query.
            var count = _connection.ExecuteScalar<int>(SqlGetCount);
            return count;
        }
    }
    
    public void Add(IHistoryEvent @event)
    {
        var dto = ToDto(@event);
        _logger.Debug("Inserting record {dto}", dto);
        _logger.Trace(SqlInsertIntoTable);
        _connection.Execute(SqlInsertIntoTable, dto);
    }

    private HistoryDto ToDto(IHistoryEvent @event)
    {
        string data;
        using (var keyStream = new MemoryStream())
        {
            _reader.Write(@event, keyStream);
            keyStream.Position = 0;
            data = Encoding.GetString(keyStream.ToArray());
        }
        
        return new HistoryDto
        {
            Type = @event.Type,
            Data = data,
            Timestamp = InstantPattern.ExtendedIso.Format(@event.Timestamp)
        };
    }
}
