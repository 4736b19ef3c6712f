/*
 * Exposes the artefacts stored in a SQLite table named artefacts as an enumerable, countable
 * collection. The async Factory must be called first: it creates the table if it is absent, then
 * builds the collection around the connection. Enumeration, Count, Remove and the indexer query
 * the table on every call. Creating and loading artefacts is handed to FormArtefact, and its async
 * calls are blocked on synchronously.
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

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
  public class FormArtefactCollection : IArtefactCollection
  {
    public static async Task<FormArtefactCollection> Factory(SqliteConnection connection)
    {
      if (connection is null) throw new ArgumentNullException(nameof(connection));

      // Runs before construction so that later queries can assume the table exists; IF NOT EXISTS
      // makes repeated factory calls harmless.
      await connection.ExecuteAsync(SqlCreateTable);
      return new FormArtefactCollection(connection);
    }

    private readonly ILog _logger = LogProvider.For<FormArtefactCollection>();

    private const string SqlDeleteArtefact = @"DELETE FROM artefacts WHERE id = @Id";
    private const string SqlArtefactCount = @"SELECT count(*) FROM artefacts";
    private const string SqlSelectAllId = @"SELECT id FROM artefacts";
    private const string SqlCreateTable = @"CREATE TABLE IF NOT EXISTS artefacts (id text PRIMARY KEY, name text NOT NULL, description text, generated text NOT NULL, type text NOT NULL, tool text, data blob)";
    private readonly SqliteConnection _connection;

    private FormArtefactCollection(SqliteConnection connection)
    {
      _connection = connection ?? throw new ArgumentNullException(nameof(connection));
    }

    public IEnumerator<IArtefact> GetEnumerator()
    {
      // Dapper's buffered Query reads all ids up front, but each artefact is opened only as the
      // enumerator advances, with one blocking load per item.
      return _connection.Query<string>(SqlSelectAllId)
        .Select(id =>
        (IArtefact)(FormArtefact.Open(id, _connection).ConfigureAwait(false).GetAwaiter().GetResult()))
        .GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Not cached, so each read runs a count query and reflects rows added or removed through the
    /// connection.
    /// </summary>
    public int Count => _connection.ExecuteScalar<int>(SqlArtefactCount);

    public IArtefact Create(string filename)
    {
      var artefact = FormArtefact.Create(_connection, "Test").ConfigureAwait(false).GetAwaiter().GetResult();
      // Replaces the name given at creation with the filename on the returned artefact's info.
      artefact.Info.Name = filename;
      return artefact;
    }

    public IArtefact Create(IArtefactInfo info)
    {
      var artefact = FormArtefact.Create(_connection, info).ConfigureAwait(false).GetAwaiter().GetResult();
      return artefact;
    }

    public bool Remove(IArtefact artefact)
    {
      _logger.Debug($"Removing artefact {artefact.Info.Id}");
      _logger.Trace(SqlDeleteArtefact);
      // Dapper binds @Id from the Id property of artefact.Info. The result is true only if a row
      // was deleted, so an unknown id gives false.
      return _connection.Execute(SqlDeleteArtefact, artefact.Info) > 0;
    }

    public IArtefact this[string id]
    {
      get
      {
        if (id is null)
          throw new ArgumentNullException(nameof(id));

        return FormArtefact.Open(id, _connection).GetAwaiter().GetResult();
      }
    }
  }
}
