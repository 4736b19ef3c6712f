/*
 * Keeps metadata items in an in-memory list backed by a SQLite table of id/value text pairs. On
 * construction the table is created if needed and every row is loaded, with each value string
 * passed to the converter as UTF-8 bytes. Edits touch only the list. Dispose calls Flush, which
 * rewrites the whole table from the list inside one transaction, converting each item back to text
 * with the same converter.
 */
using PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;
using System.Text;
using Dapper;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms;

public class FormMetadataCollection : IMetadataCollection
{
    private readonly ILog _logger = LogProvider.For<FormMetadataCollection>();

    private readonly SqliteConnection _connection;
    private readonly ITypeReader<IMetaDataItem> _metadataConverter;

    /// <summary>
    /// Starts in the order the rows were read, then follows insertion order; Flush inserts rows in
    /// this order.
    /// </summary>
    private IList<IMetaDataItem> _metadata;
    private Encoding _encoding;

    private const string SqlDropMetadata = "DELETE FROM metadata";
    private const string SqlInsertMetadataItem = "INSERT INTO metadata (id, value) VALUES (@Id, @Value)";

    public FormMetadataCollection(SqliteConnection connection, ITypeReader<IMetaDataItem> metadataConverter)
    {
        _connection = connection;
        _metadataConverter = metadataConverter;
        Initialise();
    }

    private void Initialise()
    {
        _logger.Debug("Initialising metadata collection");

        const string query = "CREATE TABLE IF NOT EXISTS metadata (id text PRIMARY KEY, value text NOT NULL)";

        var rowsAffected = _connection.Execute(query);

        _logger.Debug(rowsAffected > 0 ? "Created metadata table" : "Metadata table already exists");

        _logger.Debug("Mapping metadata.");

        // Each stored value is parsed on its own, and a converter failure on any row propagates
        // and aborts construction.
        _metadata = _connection.Query<MetadataDto>("SELECT * FROM metadata").Select(ReadDto).ToList();

        _logger.Debug($"{_metadata.Count} entries recovered");
    }

    private IMetaDataItem ReadDto(MetadataDto dto)
    {
        // The stored text is turned back into UTF-8 bytes so the converter can read it as a
        // stream.
        _encoding = Encoding.UTF8;

        using var stream = new MemoryStream(_encoding.GetBytes(dto.Value));

        _logger.Trace($"Id: {dto.Id}. Value: {dto.Value}");

        return _metadataConverter.Read(stream);
    }

    private MetadataDto WriteDto(IMetaDataItem item)
    {
        using var stream = new MemoryStream();

        _metadataConverter.Write(item, stream);

        // Rewinds after writing; otherwise the reader would start at the end of the stream and
        // return an empty value.
        stream.Position = 0;

        // With no byte order mark, StreamReader decodes as UTF-8, which matches how ReadDto
        // encodes values on load.
        using var reader = new StreamReader(stream);

        var dto = new MetadataDto { Id = item.Id, Value = reader.ReadToEnd() };

        _logger.Trace($"Id: {dto.Id}. Value: {dto.Value}");

        return dto;
    }

    public void Set(IMetadataCollection value)
    {
        // Copies the incoming items into a new list, so later changes to the passed collection do
        // not reach this one.
        _metadata = value.ToList();
    }

    /// <summary>
    /// Disposing is what persists changes; edits made since load are only stored once this runs.
    /// </summary>
    public void Dispose()
    {
        Flush();
    }

    /// <summary>
    /// Replaces the stored rows with the in-memory list. The delete runs inside the same
    /// transaction, so if an insert fails and the transaction rolls back, the stored rows are kept.
    /// </summary>
    private void Flush()
    {
        _logger.Debug("Flushing metadata file");

        // Log lines written during the flush carry a nested SQLite context until the method
        // returns.
        using var nestedLogger = LogProvider.OpenNestedContext("SQLite");

        _connection.Open();
        
        using (var transaction = _connection.BeginTransaction())
        {
            _connection.Execute(SqlDropMetadata, transaction: transaction);

            _logger.Trace(SqlDropMetadata);

            // One INSERT runs per item. Because id is the table's primary key, two items in the
            // list with the same id make the second insert fail.
            foreach (var dto in _metadata.Select(WriteDto))
            {
                _logger.Trace(SqlInsertMetadataItem);

                // sqllite does not accept IEnumerable<T> as a parameter
                _connection.Execute(SqlInsertMetadataItem, dto, transaction);
            }

            transaction.Commit();
        }

        _connection.Close();
    }

    #region Implementation of IEnumerable

    /// <summary>
    /// Returns a snapshot copy that does not follow later edits, unlike the enumerator, which walks
    /// the live list.
    /// </summary>
    public IReadOnlyCollection<IMetaDataItem> Values => new List<IMetaDataItem>(_metadata).AsReadOnly();

    public IEnumerator<IMetaDataItem> GetEnumerator() => _metadata.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    #endregion Implementation of IEnumerable

    #region Implementation of IReadOnlyCollection<out IMetaDataItem>

    public int Count => _metadata.Count;

    #endregion Implementation of IReadOnlyCollection<out IMetaDataItem>
    #region Implementation of IReadOnlyMetadataCollection

    public IMetaDataItem this[string id]
    {
        // SingleOrDefault throws here if the list holds two items with this id, which Set can
        // introduce.
        get => _metadata.SingleOrDefault(item => item.Id == id);
        // An existing item with this id is replaced; otherwise the item is appended.
        set
        {
            var existing = _metadata.FirstOrDefault(item => item.Id == id);
            if (existing is null) _metadata.Add(value);
            else _metadata[_metadata.IndexOf(existing)] = value;
        }
    }

    #endregion Implementation of IReadOnlyMetadataCollection

    #region Implementation of IWriteOnlyMetadataCollection

    public void Add(IMetaDataItem item)
    {
        _logger.Debug($"Addming {item.Id}");

        // The duplicate check uses a culture-invariant comparison, while the indexer and Remove
        // match ids with ordinal ==. For example, adding id "a" when "a" is already present throws
        // ArgumentException.
        if (_metadata.Any(i => string.Equals(i.Id, item.Id, StringComparison.InvariantCulture)))
            throw new ArgumentException("Metadata item id already exists");
        _metadata.Add(item);
    }

    public void Remove(string id)
    {
        // SingleOrDefault throws if two items share this id.
        var item = _metadata.SingleOrDefault(dataItem => dataItem.Id == id);
        if (item is null) return;
        Remove(item);
    }

    public void Remove(IMetaDataItem item)
    {
        _logger.Debug($"Removing {item.Id}", item);
        _metadata.Remove(item);
    }

    #endregion Implementation of IWriteOnlyMetadataCollection

    #region Implementation of IMetaDataCollection

    public void RemoveAll()
    {
        // Clears only the list; the table rows are deleted on the next Flush.
        _metadata.Clear();
    }

    #endregion Implementation of IMetaDataCollection
}
