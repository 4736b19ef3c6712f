using System;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto;
using PriraTor.WebApps.Helpers;
using PriraTor.WebApps.Logging;
using Microsoft.Data.Sqlite;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedArtefactInfo : IArtefactInfo
    {
        private readonly SqliteConnection _connection;

        private const string SqlCheckExists = @"SELECT COUNT(*) FROM artefacts WHERE id = @id";
        private const string SqlInsertInfo = @"INSERT INTO artefacts (id, name, generated, type) VALUES (@Id, @Name, @Generated, @Type)";

        internal static async Task<IndexedArtefactInfo> Create(string type, SqliteConnection connection)
        {
            var logger = LogProvider.For<IndexedArtefactInfo>();
            using (LogProvider.OpenNestedContext("Factory:Create"))
            {
                var id = Guid.NewGuid().ToString();

                logger.Debug($"Creating instance with id: {id}");

                var dto = new IndexDto
                {
                    Id = id,
                    Generated = NodaExtensions.GetCurrent().ToBclExtendedIso(),
                    Type = type,
                    Name = id,
                };

                logger.Trace(Newtonsoft.Json.JsonConvert.SerializeObject(dto));
                logger.Trace(SqlInsertInfo);

                try
                {
                    await connection.ExecuteAsync(SqlInsertInfo, dto).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    logger.Warn(e, "Failed to create new info entry");
                    throw;
                }

                return new IndexedArtefactInfo(id, connection);
            }
        }

        internal static async Task<IndexedArtefactInfo> Open(string id, SqliteConnection connection)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            if (connection == null) throw new ArgumentNullException(nameof(connection));

            using (LogProvider.OpenNestedContext("Factory:Open"))
            {
                var logger = LogProvider.For<IndexedArtefactInfo>();
                logger.Debug("Checking that info entry exists.");
                logger.Trace(SqlCheckExists);

                var itemCount = await connection.ExecuteScalarAsync<int>(SqlCheckExists, new { id }).ConfigureAwait(false);
                if (itemCount != 1)
                {
                    throw new ArgumentException("Id not found in current store", nameof(id));
                }

                return new IndexedArtefactInfo(id, connection);
            }
        }

        private IndexedArtefactInfo(string id, SqliteConnection connection)
        {
            Id = id;
            _connection = connection;
        }

        public string Id { get; }

        public string Name
        {
            get =>  _connection.ExecuteScalar<string>("SELECT name FROM artefacts WHERE id = @Id", this);
            set => _connection.Execute("UPDATE artefacts SET name = @value WHERE id = @Id", new { value, Id });
        }

        public string Description
        {
            get =>  _connection.ExecuteScalar<string>("SELECT description FROM artefacts WHERE id = @Id", this);
            set => _connection.Execute("UPDATE artefacts SET description = @value WHERE id = @Id", new { value, Id });
        }

        public Instant Generated
        {
            get
            {
                var timestampString = _connection.QuerySingle<string>("SELECT generated FROM artefacts WHERE id = @Id", this);
                return InstantPattern.ExtendedIso.Parse(timestampString).GetValueOrThrow();
            }
        }

        public string Type
        {
            get =>  _connection.ExecuteScalar<string>("SELECT type FROM artefacts WHERE id = @Id", this);
            set => _connection.Execute("UPDATE artefacts SET type = @value WHERE id = @Id", new { value, Id });
        }

        public string Tool
        {
            get =>  _connection.ExecuteScalar<string>("SELECT tool FROM artefacts WHERE id = @Id", this);
            set => _connection.Execute("UPDATE artefacts SET tool = @value WHERE id = @Id", new { value, Id });
        }

        public long Length
        {
            get =>  _connection.ExecuteScalar<long>("SELECT length(data) FROM artefacts WHERE id = @Id", new { Id });
        }
    }
}
