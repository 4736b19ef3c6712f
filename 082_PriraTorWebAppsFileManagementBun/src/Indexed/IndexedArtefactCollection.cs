/*
 * Stores artefacts as rows of an SQLite table named artefacts and exposes them as a collection of
 * IArtefact. The async Factory creates the table if needed and then builds the instance, so no
 * instance exists before the table does. Creating and opening artefacts goes through
 * FormArtefact's async Create and Open methods, which are blocked on synchronously. Count,
 * enumeration and removal query the table directly on the shared connection, so each call reflects
 * the current rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Logging;
using Microsoft.Data.Sqlite;
using IndexedArtefact = PriraTor.WebApps.FileManagement.Bundle.Forms.FormArtefact;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedArtefactCollection : IArtefactCollection
    {
        private const string SqlDeleteArtefact = @"DELETE FROM artefacts WHERE id = @Id";
        private const string SqlArtefactCount = @"SELECT count(*) FROM artefacts";
        private const string SqlSelectAllId = @"SELECT id FROM artefacts";
        private const string SqlCreateTable = @"CREATE TABLE IF NOT EXISTS artefacts (id text PRIMARY KEY, name text NOT NULL, description text, generated text NOT NULL, type text NOT NULL, tool text, data blob)";

        private readonly SqliteConnection _connection;
        private readonly ILog _logger = LogProvider.For<IndexedArtefactCollection>();

        /// <summary>
        /// The constructor is private, so this is the only way to get an instance; awaiting it
        /// guarantees the table exists before any query runs.
        /// </summary>
        public static async Task<IndexedArtefactCollection> Factory(SqliteConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            await connection.ExecuteAsync(SqlCreateTable);

            return new IndexedArtefactCollection(connection);
        }

        private IndexedArtefactCollection(SqliteConnection connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public IEnumerator<IArtefact> GetEnumerator()
        {
            // The id list is read first, then each artefact is opened synchronously only as
            // enumeration reaches its id.
            return _connection.Query<string>(SqlSelectAllId).Select(id => IndexedArtefact.Open(id, _connection).ConfigureAwait(false).GetAwaiter().GetResult()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            // Runs a new count query on each access, so the value is never cached.
            get => _connection.ExecuteScalar<int>(SqlArtefactCount);
        }

        public IArtefact Create(string filename)
        {
            // The artefact is created under a fixed name, which is then replaced by filename.
            var artefact = IndexedArtefact.Create(_connection, "Test").ConfigureAwait(false).GetAwaiter().GetResult();
            artefact.Info.Name = filename;
            return artefact;
        }

        public IArtefact Create(IArtefactInfo info)
        {
            var artefact = IndexedArtefact.Create(_connection, info).ConfigureAwait(false).GetAwaiter().GetResult();
            return artefact;
        }

        public bool Remove(IArtefact artefact)
        {
            _logger.Debug("Removing artefact " + artefact.Info.Id);
            _logger.Trace(SqlDeleteArtefact);
            // Dapper binds @Id from the Id property of artefact.Info; the result is true only if
            // at least one row was deleted.
            return _connection.Execute(SqlDeleteArtefact, artefact.Info) > 0;
        }

        public IArtefact this[string id]
        {
            get
            {
                if (id == null)
                    throw new ArgumentNullException(nameof(id));
                // Blocks on the async Open for the given id.
                var artefact = IndexedArtefact.Open(id, _connection).GetAwaiter().GetResult();
                return artefact;
            }
        }
    }
}
