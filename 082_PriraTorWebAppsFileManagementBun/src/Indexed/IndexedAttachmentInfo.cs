/*
 * Reads and writes an attachment's name and reports its data length by querying the attachments
 * row for this id on every access, with nothing cached.
 */
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;
using Dapper;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    internal class IndexedAttachmentInfo : IAttachmentInfo
    {
        private readonly SqliteConnection _connection;

        public IndexedAttachmentInfo(string source, SqliteConnection connection)
        {
            _connection = connection;
            Id = source;
        }

        public string Name
        {
            get =>  _connection.ExecuteScalar<string>("SELECT name FROM attachments WHERE id = @id", new { id = Id });
            set => _connection.Execute("UPDATE attachments SET name = @name WHERE id = @id", new { name = value, id = Id });
        }

        public string Id { get; }

        public long Length
        {
            // SQLite length on a blob counts bytes, so this is the stored data size.
            get =>  _connection.ExecuteScalar<long>("SELECT length(data) FROM attachments WHERE id = @Id", new { Id });
        }
    }
}
