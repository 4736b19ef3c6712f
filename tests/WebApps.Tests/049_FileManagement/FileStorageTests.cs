/*
 * Stores files through the file-management facade and repository, over an in-memory SQLite context
 * and a blob folder, then reopens each file with a fresh context to check what was persisted. Each
 * test writes inside one context and reads in another, so only saved rows and blobs are seen. The
 * in-memory database is shared because every context uses the one open connection. The cases cover
 * creating a file with metadata and history, renaming and merging metadata on update, importing an
 * indexed bundle, copying with attachments, removing an attachment, the deletion mark and the
 * SQLite bootstrap on a file database.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.FileManagement.Database.Sqlite;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace WebApps.Tests.FileManagement;

/// <summary>
/// The file store as the web app joins it: FilesystemFacade over FileStorageRepository, the
/// file-management database (SQLite here) and the blob store in a folder.
/// </summary>
public sealed class FileStorageTests : IDisposable
{
    /// <summary>
    /// One blob folder per test instance; FileStore is given the path, and Dispose deletes the
    /// folder if it was created.
    /// </summary>
    private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "filestore-" + Guid.NewGuid());
    /// <summary>
    /// The in-memory database exists only while this connection is open, so it is opened before the
    /// schema is created and every context reuses it.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly FileStore _store;

    public FileStorageTests()
    {
        _connection.Open();
        // The context that creates the schema is disposed right away, while the open connection
        // keeps the database alive.
        using var context = NewContext();
        context.Database.EnsureCreated();
        _store = new FileStore(_dataDir, new FileSystem());
    }

    /// <summary>
    /// Every context shares the one open connection, so they all see the same in-memory database.
    /// </summary>
    private FileStorageContext NewContext() => new(new DbContextOptionsBuilder().UseSqlite(_connection).Options);

    /// <summary>
    /// Disposing the reader also disposes the stream it reads.
    /// </summary>
    private static string ReadAll(Stream stream)
    {
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// GetBytes writes no byte order mark, so ReadAll returns exactly this text.
    /// </summary>
    private static MemoryStream Text(string text) => new(System.Text.Encoding.UTF8.GetBytes(text));

    public void Dispose()
    {
        _connection.Dispose();
        if (Directory.Exists(_dataDir)) Directory.Delete(_dataDir, true);
    }

    [Fact]
    public async Task A_created_file_is_stored_and_found_again_with_its_content_metadata_and_history()
    {
        FileId id;
        using (var context = NewContext())
        {
            var facade = new FilesystemFacade(new FileStorageRepository(context, _store), new FileSystem());
            // The principal's Name claim is what the history records as the creating user.
            var user = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "ann") }, "test"));
            id = await facade.Create(Text("hello"), "letter.txt", new MetadataCollection(new[] { new SingleMetadataItem("customer", "ACME") }), user);
        }

        using (var context = NewContext())
        {
            // A new context, so the assertions see what Create saved and not tracked state.
            var file = new FileStorageRepository(context, _store).Get(id);
            Assert.Equal("letter.txt", file.Subject.Name);
            Assert.Equal("hello", ReadAll(file.Subject.Open()));
            Assert.Equal("ACME", Assert.IsType<SingleMetadataItem>(file.Metadata["customer"]).Value);
            var created = Assert.Single(file.History);
            // The creation event is recorded under its full type name, together with the user's
            // name.
            Assert.Equal(("PriraTor.WebApps.FileManagement.FileCreated", "ann"), (created.Type, created.User));
        }
    }

    [Fact]
    public async Task An_update_renames_the_subject_and_merges_metadata()
    {
        FileId id;
        using (var context = NewContext())
        {
            var facade = new FilesystemFacade(new FileStorageRepository(context, _store), new FileSystem());
            id = await facade.Create(Text("v1"), "draft.txt", new MetadataCollection(new[] { new SingleMetadataItem("a", "1") }));
            // Metadata passed to Update is merged with the stored metadata, so both a and b
            // remain, and the name replaces the subject's name.
            await facade.Update(id, metadata: new MetadataCollection(new[] { new SingleMetadataItem("b", "2") }), name: "final.txt");
        }

        using (var context = NewContext())
        {
            var file = new FileStorageRepository(context, _store).Get(id);
            Assert.Equal("final.txt", file.Subject.Name);
            Assert.Equal(new[] { "a", "b" }, file.Metadata.Select(m => m.Id).OrderBy(x => x));
            // An id that was never stored gives null.
            Assert.Null(new FileStorageRepository(context, _store).Get(Guid.NewGuid()));
        }
    }

    [Fact]
    public async Task An_indexed_bundle_is_imported_as_a_stored_file()
    {
        // The bundle is written to a temporary file, which finally deletes even when an assertion
        // fails.
        var bundlePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ewb");
        try
        {
            // The import opens the file only after this block has disposed the bundle.
            using (var bundle = new IndexedBundle(bundlePath))
            {
                // The bundle's members are reached through the IBundle interface.
                IBundle b = bundle;
                await b.Subject.Create("scan.pdf");
                // Each writer is disposed right after writing, which flushes its text into the
                // bundle's stream.
                using (var writer = new StreamWriter(b.Subject.Open())) writer.Write("%PDF");
                using (var writer = new StreamWriter(b.Attachments.Create("ocr.txt").Open())) writer.Write("text");
                b.Metadata.Add(new SingleMetadataItem("pages", "3"));
            }

            FileId id;
            using (var context = NewContext())
            await using (var data = File.OpenRead(bundlePath))
            {
                var facade = new FilesystemFacade(new FileStorageRepository(context, _store), new FileSystem());
                // Import reads the bundle from the stream: subject, attachment and metadata come
                // across, and the history gains an import event.
                id = await facade.ImportBundle(data);
            }

            using (var context = NewContext())
            {
                PriraTor.WebApps.FileManagement.IFile file = new FileStorageRepository(context, _store).Get(id);
                Assert.Equal("scan.pdf", file.Subject.Name);
                Assert.Equal("%PDF", ReadAll(file.Subject.Open()));
                Assert.Equal("3", Assert.IsType<SingleMetadataItem>(file.Metadata["pages"]).Value);
                Assert.Contains(file.Attachments, a => a.Info.Name == "ocr.txt" && ReadAll(a.Open()) == "text");
                Assert.Contains(file.History, e => e.Type == "PriraTor.WebApps.FileManagement.Import");
            }
        }
        finally
        {
            File.Delete(bundlePath);
        }
    }

    [Fact]
    public async Task A_copy_of_a_file_with_an_attachment_is_stored_beside_it()
    {
        Guid id;
        using (var context = NewContext())
        {
            var repository = new FileStorageRepository(context, _store);
            // The file is created directly in the repository with only an attachment, then
            // committed before its id is kept.
            var file = repository.Create();
            await file.Attachments.Create("page.txt").OverwriteFrom(Text("p1"));
            await repository.Commit();
            id = file.Id;
        }

        using (var context = NewContext())
        {
            var repository = new FileStorageRepository(context, _store);
            // Copy works from the stored file in a new context, and the copy's single attachment
            // holds the same content.
            var copy = await repository.Copy(id);
            await repository.Commit();
            Assert.Equal("p1", ReadAll(Assert.Single(repository.Get(copy.Id).Attachments).Open()));
        }
    }

    [Fact]
    public async Task A_removed_attachment_is_not_found_again_by_its_id()
    {
        using var context = NewContext();
        var repository = new FileStorageRepository(context, _store);
        var file = repository.Create();
        await file.Attachments.Create("page.txt").OverwriteFrom(Text("p1"));
        await repository.Commit();
        // The id of the single attachment, taken after the commit.
        var id = Assert.Single(file.Attachments).Info.Id;

        // Removing returns true, and afterwards the indexer answers null for that id.
        Assert.True(file.Attachments.Remove(file.Attachments[id]!));

        Assert.Null(file.Attachments[id]);
    }

    [Fact]
    public async Task A_file_marked_for_deletion_can_be_restored()
    {
        using var context = NewContext();
        var repository = new FileStorageRepository(context, _store);
        var id = await new FilesystemFacade(repository, new FileSystem()).Create(Text("x"), "x.txt", new MetadataCollection());

        // MarkForDeletion sets the mark on the stored row and Restore clears it; both states are
        // read straight from the context's Files set.
        await repository.MarkForDeletion(id, default);
        Assert.NotNull((await context.Files.SingleAsync(f => f.Id == (Guid)id)).MarkedForDeletion);

        await repository.Restore(id, default);
        Assert.Null((await context.Files.SingleAsync(f => f.Id == (Guid)id)).MarkedForDeletion);
    }

    [Fact]
    public async Task The_sqlite_bootstrap_creates_the_file_database_that_files_are_stored_in()
    {
        var dbPath = Path.Combine(_dataDir, "files.db");
        Directory.CreateDirectory(_dataDir);
        // A file-backed database with pooling off, so each context opens and closes its own
        // connection and the file is not held open when Dispose deletes the folder.
        SqliteFileStorageContext NewFileContext() => new(new DbContextOptionsBuilder().UseSqlite($"Data Source={dbPath};Pooling=false").Options);

        // The bootstrap creates the schema in the file database that the later contexts then use.
        await new SqliteFilesBootstrap(NewFileContext()).Bootstrap();

        FileId id;
        using (var context = NewFileContext())
            id = await new FilesystemFacade(new FileStorageRepository(context, _store), new FileSystem()).Create(Text("a"), "a.txt", new MetadataCollection());
        using (var context = NewFileContext())
            Assert.Equal("a.txt", new FileStorageRepository(context, _store).Get(id).Subject.Name);
    }
}
