using System;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto;
using PriraTor.WebApps.Helpers;
using PriraTor.WebApps.Logging;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    public class FormArtefactInfo : IArtefactInfo
    {
        private const string SqlCheckExists = @"SELECT COUNT(*) FROM artefacts WHERE id = @id";
        private const string SqlInsertInfo = @"INSERT INTO artefacts (id, name, generated, type) VALUES (@Id, @Name, @Generated, @Type)";

        private readonly SqliteConnection _connection;

        private string _type;

        internal static async Task<FormArtefactInfo> Create(string type, SqliteConnection connection)
        {
            var logger = LogProvider.For<FormArtefactInfo>();
            using (LogProvider.OpenNestedContext("Factory:Create"))
            {
                var id = Guid.NewGuid().ToString();
                logger.Debug("Creating instance with id: " + id);

                var dto = new IndexDto
                {
                    Id = id,
                    Generated = NodaExtensions.GetCurrent().ToBclExtendedIso(),
                    Type = type,
                    Name = id
                };
                logger.Trace(JsonConvert.SerializeObject(dto));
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

                return new FormArtefactInfo(id, connection);
            }
        }

        internal static async Task<FormArtefactInfo> Open(string id, SqliteConnection connection)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            if (connection == null) throw new ArgumentNullException(nameof(connection));

            using (LogProvider.OpenNestedContext("Factory:Open"))
            {
                var logger = LogProvider.For<FormArtefactInfo>();
                logger.Debug("Checking that info entry exists.");
                logger.Trace(SqlCheckExists);
                if ((await connection.ExecuteScalarAsync<int>(SqlCheckExists, new { id = id }).ConfigureAwait(false)) != 1)
                {
                    throw new ArgumentException("Id not found in current store", nameof(id));
                }

                return new FormArtefactInfo(id, connection);
            }
        }

        private FormArtefactInfo(string id, SqliteConnection connection)
        {
            Id = id;
            _connection = connection;
        }

        public string Id { get; }

        public string Name
        {
            get { return _connection.ExecuteScalar<string>("SELECT name FROM artefacts WHERE id = @Id", this); }
            set { _connection.Execute("UPDATE artefacts SET name = @value WHERE id = @Id", new { value = value, Id }); }
        }

        public string Description
        {
            get { return _connection.ExecuteScalar<string>("SELECT description FROM artefacts WHERE id = @Id", this); }
            set { _connection.Execute("UPDATE artefacts SET description = @value WHERE id = @Id", new { value, Id }); }
        }

        public Instant Generated
        {
            get
            {
                var data = _connection.QuerySingle<string>("SELECT generated FROM artefacts WHERE id = @Id", this);
                var parse = InstantPattern.ExtendedIso.Parse(data);
                return parse.GetValueOrThrow();
            }
        }

        public string Type
        {
            get { return _connection.ExecuteScalar<string>("SELECT type FROM artefacts WHERE id = @Id", this); }
            set { _connection.Execute("UPDATE artefacts SET type = @value WHERE id = @Id", new { value, Id }); }
        }

        public string Tool
        {
            get { return _connection.ExecuteScalar<string>("SELECT tool FROM artefacts WHERE id = @Id", this); }
            set { _connection.Execute("UPDATE artefacts SET tool = @value WHERE id = @Id", new { value, Id }); }
        }

        public long Length
        {
            get { return _connection.ExecuteScalar<long>("SELECT length(data) FROM artefacts WHERE id = @Id", new { Id }); }
        }
    }
}
