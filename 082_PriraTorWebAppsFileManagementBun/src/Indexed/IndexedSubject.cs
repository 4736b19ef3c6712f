/*
 * Presents the bundle's subject file as a pointer from a one-row subject table to an attachment.
 * Factory creates the table and, when it is empty, seeds a row named subject with the current
 * time, then builds the object. File reads attachmentId from the table on every access and looks
 * it up in the attachment collection. Setting File stores the id only after checking that the
 * collection holds it. Name, Length, Exists and Open all go through File, and they throw
 * InvalidOperationException where there is no attachment.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Helpers;
using PriraTor.WebApps.Logging;
using Microsoft.Data.Sqlite;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedSubject : ISubjectFile
    {
        private const string SubjectFileNotExistMessage = "Subject file does not currently exist";
        private readonly SqliteConnection _connection;
        private readonly IAttachmentCollection _attachments;

        public static async Task<IndexedSubject> Factory(SqliteConnection connection, IAttachmentCollection attachments)
        {
            await connection.ExecuteAsync("CREATE TABLE IF NOT EXISTS subject (name text NOT NULL, created text NOT NULL, modified text NOT NULL, attachmentId text)").ConfigureAwait(false);

            if (await connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM subject").ConfigureAwait(false) == 0)
            {
                // The seeded row has no attachmentId, so until Create or the File setter runs,
                // File is null and Exists is false.
                await connection.ExecuteAsync(
                    "INSERT INTO subject (name, created, modified) VALUES (@name, @date, @date)",
                    new
                    {
                        name = "subject",
                        date = NodaExtensions.GetCurrent().ToBclExtendedIso()
                    }).ConfigureAwait(false);
            }

            return new IndexedSubject(connection, attachments);
        }

        private IndexedSubject(SqliteConnection connection, IAttachmentCollection attachments)
        {
            _connection = connection;
            _attachments = attachments;
        }

        public string Name
        {
            get => File?.Info.Name;
            set
            {
                if (File == null) throw new InvalidOperationException(SubjectFileNotExistMessage);
                File.Info.Name = value;
            }
        }

        public IAttachment File
        {
            get
            {
                var attachmentId = _connection.ExecuteScalar<string>("SELECT attachmentId FROM subject");
                // A NULL column gives no file; any stored id is passed straight to the
                // collection's indexer.
                return attachmentId == null ? null : _attachments[attachmentId];
            }
            set
            {
                if (_attachments[value.Info.Id] != null)
                {
                    // The UPDATE has no WHERE, so it points every subject row at this attachment.
                    _connection.Execute("UPDATE subject SET attachmentId = @Id", new { value.Info.Id });
                }
                else throw new ArgumentException("Attachemnt does not currently exist. Either create, or assign an existing attachment", nameof(value));
            }
        }

        public Guid? AttachmentId
        {
            get
            {
                var existing = _connection.ExecuteScalar<string>("SELECT attachmentId FROM subject");
                // Null is returned both when no id is stored and when the stored text is not a
                // GUID.
                if (Guid.TryParse(existing, out var g)) return g;

                return null;
            }
        }

        public long Length => File?.Info.Length ?? throw new InvalidOperationException(SubjectFileNotExistMessage);
        /// <summary>
        /// Both timestamps are fixed at Instant.MinValue and do not come from the created and
        /// modified columns.
        /// </summary>
        public Instant Created => Instant.MinValue;
        public Instant Modified => Instant.MinValue;
        public bool Exists => File != null;

        public Task Create(string name, bool overwrite = false)
        {
            // Passing true always throws, even when no subject file exists yet.
            if (overwrite) throw new InvalidOperationException();
            var att = _attachments.Create(name);
            // This goes through the File setter, so the new attachment must already be found by
            // the collection's indexer, or this throws ArgumentException.
            File = att;
            return Task.CompletedTask;
        }

        public Stream Open()
        {
            var stream = File?.Open();
            if (stream == null)
            {
                throw new InvalidOperationException(SubjectFileNotExistMessage);
            }

            return stream;
        }
    }
}
