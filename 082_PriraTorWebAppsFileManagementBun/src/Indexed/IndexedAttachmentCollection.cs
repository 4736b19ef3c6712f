/*
 * Lists, counts, creates and deletes attachment rows over one SQLite connection, building
 * IndexedAttachment wrappers that query the table on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedAttachmentCollection : IAttachmentCollection
    {
        private readonly SqliteConnection _connection;

        public IndexedAttachmentCollection(SqliteConnection connection)
        {
            _connection = connection;
            // Creating the table when it is missing lets a new, empty database file work without a
            // separate setup step.
            _connection.Execute("CREATE TABLE IF NOT EXISTS attachments (id text PRIMARY KEY, name text NOT NULL, data blob);");
        }

        public IAttachment Create(string filename, Guid? id = null)
        {
            var result = IndexedAttachment.CreateNew(_connection, filename, id);

            return result;
        }

        public bool Remove(IAttachment attachment)
        {
            // Deletes by the attachment's Info.Id; returns false when no row had that id.
            var deleted = _connection.Execute(@"DELETE FROM attachments WHERE id = @id", new
            {
                id = attachment.Info.Id
            });

            return deleted > 0;
        }

        /// <summary>
        /// Dapper reads all ids up front, and each must parse as a GUID or new Guid throws
        /// FormatException.
        /// </summary>
        public IEnumerator<IAttachment> GetEnumerator() => _connection
            .Query<string>("SELECT id FROM attachments")
            .Select(id => IndexedAttachment.FromExisting(new Guid(id), _connection))
            .GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int Count => _connection.ExecuteScalar<int>("SELECT COUNT(*) FROM attachments");

        /// <summary>
        /// QuerySingle throws when no row has the id, so an unknown id fails here instead of giving
        /// an empty attachment.
        /// </summary>
        public IAttachment this[string id] => new IndexedAttachment(_connection.QuerySingle<string>(@"SELECT id FROM attachments WHERE (id = @id)", new { id }), _connection);
    }
}
