/*
 * Keeps a single-row info table in the SQLite bundle that describes the bundle as a whole. The
 * constructor creates the table and, when it is empty, seeds a row with a new GUID id, the current
 * time in extended ISO text for both created and modified, and version 3.0.0. It then loads that
 * row into a DTO. The properties read and write only the DTO, converting timestamps between
 * Instant and ISO text. Flush stamps the modified time and writes every field back, and Dispose
 * calls Flush, so disposal saves the changes.
 */
using System;
using Dapper;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto;
using Microsoft.Data.Sqlite;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedInfoCollection : IBundleInfo, IDisposable
    {
        private readonly ArtefactInfoDto _dto;
        private readonly SqliteConnection _connection;
        private readonly string _file;

        public IndexedInfoCollection(SqliteConnection connection, string file)
        {
            _connection = connection;
            _file = file;
            upgradeToCurrent(_connection);
            _connection.Execute(
                    "CREATE TABLE IF NOT EXISTS info (id text PRIMARY KEY, createdBy text, createdByUser text, created text NOT NULL, modified text NOT NULL, version text NOT NULL)");

            // A fresh id is made on every construction, but it is used only when the table is
            // empty.
            var id = Guid.NewGuid().ToString();

            if (_connection.ExecuteScalar<int>("SELECT COUNT(*) FROM info") == 0)
            {
                _dto = _connection.ExecuteScalar<ArtefactInfoDto>(
                        "INSERT INTO info (id, created, modified, version) VALUES (@id, @created, @modified, @version)",
                        new
                        {
                            id = id,
                            created = InstantPattern.ExtendedIso.Format(SystemClock.Instance.GetCurrentInstant()),
                            modified = InstantPattern.ExtendedIso.Format(SystemClock.Instance.GetCurrentInstant()),
                            version = "3.0.0"
                        });
            }

            // The DTO is always loaded from the table, so its values come from the stored row,
            // whether that row was just seeded or already existed.
            _dto = _connection.QueryFirstOrDefault<ArtefactInfoDto>("SELECT * FROM info");
        }

        private void upgradeToCurrent(SqliteConnection connection)
        {
        }

        /// <summary>
        /// Text that does not parse as an extended ISO instant yields Instant.MinValue instead of
        /// throwing; for example, a modified value of "abc" reads back as MinValue.
        /// </summary>
        public Instant LastWrite 
        { get => InstantPattern.ExtendedIso.Parse(_dto.Modified).TryGetValue(Instant.MinValue, out var result) ? result : Instant.MinValue; 
            internal set => _dto.Modified = InstantPattern.ExtendedIso.Format(value); }

        public Instant Created 
        { get => InstantPattern.ExtendedIso.Parse(_dto.Created).TryGetValue(Instant.MinValue, out var result) ? result : Instant.MinValue; 
            internal set => _dto.Created = InstantPattern.ExtendedIso.Format(value); }

        public string Id { get => _dto.Id; internal set => _dto.Id = value; }
        public string CreatedBy { get => _dto.CreatedBy; set => _dto.CreatedBy = value; }
        public string CreatedByUser { get => _dto.CreatedByUser; set => _dto.CreatedByUser = value; }
        /// <summary>
        /// Maps to the version column, which the seed row sets to 3.0.0.
        /// </summary>
        public string BundleVersion { get => _dto.Version; set => _dto.Version = value; }

        public void Flush()
        {
            LastWrite = SystemClock.Instance.GetCurrentInstant();
            // Dapper binds each @ name to the DTO property of the same name. The UPDATE has no
            // WHERE, so it rewrites every row, including the id column.
            _connection.ExecuteScalar<int>(
                "UPDATE info SET createdBy = @CreatedBy, createdByUser = @CreatedByUser, version = @Version, created = @Created, modified = @Modified, id = @Id",
                _dto);
        }

        public void Dispose()
        {
            Flush();
        }
    }
}
