/*
 * Represents the single subject file of a form as one row in a SQLite table named subject, which
 * links to an attachment by id. Instances must be built through the async Factory. It creates the
 * table if needed and, when the table is empty, seeds one row named subject with the current time
 * as both created and modified. Name, File, Length, Exists and Open re-read attachmentId on every
 * access, so they return null or throw until Create or the File setter links an attachment.
 * Created and Modified always return Instant.MinValue rather than the stored columns.
 */
using Dapper;
using PriraTor.WebApps.Helpers;
using Microsoft.Data.Sqlite;
using NodaTime;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms;

public class FormSubject : ISubjectFile
{
    private const string SubjectFileNotExistMessage = "Subject file does not currently exist";
    private readonly SqliteConnection _connection;
    private readonly IAttachmentCollection _attachments;

    public static async Task<FormSubject> Factory(SqliteConnection connection, IAttachmentCollection attachments)
    {
        await connection.ExecuteAsync("CREATE TABLE IF NOT EXISTS subject (name text NOT NULL, created text NOT NULL, modified text NOT NULL, attachmentId text)").ConfigureAwait(false);

        // Seeding only when the count is zero keeps the table at one row, which the unfiltered
        // SELECT and UPDATE statements below rely on.
        if (await connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM subject").ConfigureAwait(false) is 0)
        {
            await connection.ExecuteAsync("INSERT INTO subject (name, created, modified) VALUES (@name, @date, @date)", new { name = "subject", date = NodaExtensions.GetCurrent().ToBclExtendedIso() }).ConfigureAwait(false);
        }

        return new FormSubject(connection, attachments);
    }

    private FormSubject(SqliteConnection connection, IAttachmentCollection attachments)
    {
        _connection = connection;
        _attachments = attachments;
    }

    public string Name
    {
        // The name is read from and written to the linked attachment's info, not the name column
        // of the subject row.
        get => File?.Info.Name;
        set 
        {
            if (File is null) throw new InvalidOperationException(SubjectFileNotExistMessage);
            File.Info.Name = value;
        }
    }

    public IAttachment File
    {
        get
        {
            var attachmentId = _connection.ExecuteScalar<string>("SELECT attachmentId FROM subject");
            return attachmentId is null ? null : _attachments[attachmentId];
        }
        set
        {
            // Only an attachment already known to the collection can be linked. The UPDATE has no
            // WHERE clause, so it changes every subject row.
            if (_attachments[value.Info.Id] is not null)
                _connection.Execute("UPDATE subject SET attachmentId = @Id", new { value.Info.Id });
            else throw new ArgumentException("Attachemnt does not currently exist. Either create, or assign an existing attachment", nameof(value));
        }
    }

    public Guid? AttachmentId
    {
        get
        {
            var attachmentId = _connection.ExecuteScalar<string>("SELECT attachmentId FROM subject");
            // A null or non-GUID stored id yields null rather than throwing.
            return Guid.TryParse(attachmentId, out var result) ? result : null;
        }
    }

    public long Length => (File ?? throw new InvalidOperationException(SubjectFileNotExistMessage)).Info.Length;

    public Instant Created => Instant.MinValue;

    public Instant Modified => Instant.MinValue;

    public bool Exists => File != null;

    public Task Create(string name, bool overwrite = false)
    {
        // Overwrite is refused outright. With false, a new attachment is created and linked,
        // replacing any earlier link.
        if (overwrite) throw new InvalidOperationException();

        var attachment = _attachments.Create(name);

        File = attachment;

        return Task.CompletedTask;
    }

    public Stream Open()
    {
        var result = File?.Open();
        if (result is null)
        {
            throw new InvalidOperationException(SubjectFileNotExistMessage);
        }
        return result;
    }
}
