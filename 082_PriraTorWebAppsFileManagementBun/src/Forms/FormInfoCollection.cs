using System;
using Dapper;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Forms.Dto;
using Microsoft.Data.Sqlite;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    /// <summary>
    /// The form info collection.
    /// </summary>
    public class FormInfoCollection : IBundleInfo, IDisposable
    {
        private readonly ArtefactFormInfoDto _dto;
        private readonly SqliteConnection _connection;
        private readonly string _file;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormInfoCollection"/> class.
        /// </summary>
        public FormInfoCollection(SqliteConnection connection, string file)
        {
            _connection = connection;
            _file = file;
            // Runs before the table is created.
            upgradeToCurrent(_connection);
            _connection.Execute(
                "CREATE TABLE IF NOT EXISTS info (id text PRIMARY KEY, createdBy text, createdByUser text, created text NOT NULL, modified text NOT NULL, version text NOT NULL, token text)");
            var id = Guid.NewGuid().ToString();
            // Exactly one info row is kept; a fresh file gets a new id, both timestamps set to
            // now, and version "3.0.0".
            if (_connection.ExecuteScalar<int>("SELECT COUNT(*) FROM info") == 0)
            {
                _dto = _connection.ExecuteScalar<ArtefactFormInfoDto>(
                    "INSERT INTO info (id, created, modified, version) VALUES (@id, @created, @modified, @version)", new
                    {
                        id,
                        created = InstantPattern.ExtendedIso.Format(SystemClock.Instance.GetCurrentInstant()),
                        modified = InstantPattern.ExtendedIso.Format(SystemClock.Instance.GetCurrentInstant()),
                        version = "3.0.0"
                    });
            }
            // Reading back after the insert covers both new and existing files, since the INSERT
            // returns no row.
            _dto = _connection.QueryFirstOrDefault<ArtefactFormInfoDto>("SELECT * FROM info");
        }

        private void upgradeToCurrent(SqliteConnection connection)
        {
        }

        /// <summary>
        /// Gets or sets the modified.
        /// </summary>
        public Instant LastWrite
        {
            get
            {
                // Unparseable or missing text gives Instant.MinValue rather than an exception.
                return InstantPattern.ExtendedIso.Parse(_dto.Modified).TryGetValue(Instant.MinValue, out var value)
                    ? value
                    : Instant.MinValue;
            }
            // Changes are kept in the dto only and reach the database on Flush.
            internal set => _dto.Modified = InstantPattern.ExtendedIso.Format(value);
        }


        /// <summary>
        /// Gets or sets the created.
        /// </summary>
        public Instant Created
        {
            get 
                => InstantPattern.ExtendedIso.Parse(_dto.Created).TryGetValue(Instant.MinValue, out var value)
                    ? value
                    : Instant.MinValue;
            internal set => _dto.Created = InstantPattern.ExtendedIso.Format(value);
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id
        {
            get => _dto.Id;
            internal set => _dto.Id = value;
        }

        /// <summary>
        /// Gets or sets the createdBy.
        /// </summary>
        public string CreatedBy
        {
            get => _dto.CreatedBy;
            set => _dto.CreatedBy = value;
        }

        /// <summary>
        /// Gets or sets the created by user.
        /// </summary>
        public string CreatedByUser
        {
            get => _dto.CreatedByUser;
            set => _dto.CreatedByUser = value;
        }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        public string Token
        {
            get => _dto.Token;
            set => _dto.Token = value;
        }

        /// <summary>
        /// Gets or sets the bundle version.
        /// </summary>
        public string BundleVersion
        {
            get => _dto.Version;
            set => _dto.Version = value;
        }

        /// <summary>
        /// Forces a flush of the dto to the database.
        /// </summary>
        public void Flush()
        {
            // Each flush stamps the current time, so any earlier LastWrite value is overwritten.
            LastWrite = SystemClock.Instance.GetCurrentInstant();
            // The UPDATE has no WHERE clause, which relies on info holding a single row.
            _connection.ExecuteScalar<int>(
                "UPDATE info SET createdBy = @CreatedBy, createdByUser = @CreatedByUser, version = @Version, created = @Created, modified = @Modified, id = @Id, Token = @Token",
                _dto);
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Disposing writes the dto back, so setters take effect only after Flush or Dispose.
            Flush();
        }
    }
}
