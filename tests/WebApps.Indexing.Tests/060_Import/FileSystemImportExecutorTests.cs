/*
 * Each test sets up a legacy indexing page with one shared queue, whose name matches a subfolder
 * of the import directory. It writes files into that subfolder with back-dated access times.
 * FileSystemImportExecutor then runs once, through IIndexingImportExecutor, inside a DI scope. The
 * importer delegate builds a DefaultFileImporter for each configuration, over the scope's file
 * repository and the FileCreation adapter at the end of the file. Afterwards the read model is
 * projected and read from a fresh scope to find the single created item, its queue and its stored
 * file, and the folder is checked for which sources were removed.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Import;
using PriraTor.WebApps.Indexing.Import.Executors;
using PriraTor.WebApps.Indexing.ReadModel;

namespace WebApps.Indexing.Tests.Import;

/// <summary>
/// The file-system import (060) through its untyped executor face, as the import scheduler calls
/// it: files that have settled in a folder named after a shared queue type become an item in that
/// type's default queue (created on first use), stored in the file store, and the source files are
/// removed.
/// </summary>
public class FileSystemImportExecutorTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    /// <summary>
    /// Creates the folder if needed, writes four fixed bytes, and sets the last access time five
    /// minutes back, then returns the full path.
    /// </summary>
    private static string settledFile(string folder, string name)
    {
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, name);
        File.WriteAllBytes(path, new byte[] { 37, 80, 68, 70 });
        // The grouper imports only files nobody has touched for a while.
        File.SetLastAccessTimeUtc(path, DateTime.UtcNow.AddMinutes(-5));
        return path;
    }

    [Fact]
    public async Task Settled_files_become_an_item_in_the_queue_type_named_by_their_folder()
    {
        var settings = new SettingsModel();
        var ria = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        var invoices = new SharedQueue { Name = "Invoices" };
        ria.Queues.Add(invoices);
        var page = new LegacyIndexingPage(ria, settings);
        var importFolder = Path.Combine(_store.Folder, "import");
        var scanned = settledFile(Path.Combine(importFolder, "Invoices"), "scan.pdf");
        var fresh = settledFile(Path.Combine(importFolder, "Invoices"), "still-writing.pdf");
        // Resetting the access time to now makes this file look as if it is still being written,
        // so the import must leave it in place.
        File.SetLastAccessTimeUtc(fresh, DateTime.UtcNow);

        // The app bootstraps its read model at start.
        await _store.Project();
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            // The executor calls this factory with each import configuration. Each
            // DefaultFileImporter gets the scope's repository and a FileCreation over that same
            // repository, so created files land in the store the test reads later.
            DefaultFileImporter.Create importer = configuration => new DefaultFileImporter(
                services.GetRequiredService<IFileStorageRepository>(), configuration,
                new FileCreation(services.GetRequiredService<IFileStorageRepository>()));
            IIndexingImportExecutor executor = new FileSystemImportExecutor(services.GetRequiredService<IMediator>(),
                services.GetRequiredService<IndexingReadContext>(), importer, new System.IO.Abstractions.FileSystem(),
                null, settings, NullLogger<FileSystemImportExecutor>.Instance);

            // Only the root folder is given; the queue type is found from the subfolder name
            // "Invoices".
            await executor.Execute(page, new FileSystemImport { ImportDirectory = importFolder, Enabled = true }, CancellationToken.None);
        }

        await _store.Project();
        using var read = _store.Services.CreateScope();
        var item = read.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking()
            .Include(i => i.Queue).Include(i => i.File).Single();
        // No queue existed for the type before the run, so this is the queue named "default" that
        // the import created, and its type id equals the SharedQueue's id.
        Assert.Equal(("default", invoices.Id), (item.Queue.Name, item.Queue.TypeId));
        var stored = read.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(item.File.Id);
        Assert.Equal("scan.pdf", stored.Subject.Name);
        Assert.False(File.Exists(scanned));
        // The fresh file is still on disk, and with only one item in the read model it was not
        // imported either.
        Assert.True(File.Exists(fresh));
    }

    [Fact]
    public async Task A_move_cleanup_without_a_destination_still_enqueues_the_file_and_deletes_the_original()
    {
        var settings = new SettingsModel();
        var ria = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        ria.Queues.Add(new SharedQueue { Name = "Invoices" });
        var importFolder = Path.Combine(_store.Folder, "import");
        var scanned = settledFile(Path.Combine(importFolder, "Invoices"), "scan.pdf");

        await _store.Project();
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            DefaultFileImporter.Create importer = configuration => new DefaultFileImporter(
                services.GetRequiredService<IFileStorageRepository>(), configuration,
                new FileCreation(services.GetRequiredService<IFileStorageRepository>()));
            IIndexingImportExecutor executor = new FileSystemImportExecutor(services.GetRequiredService<IMediator>(),
                services.GetRequiredService<IndexingReadContext>(), importer, new System.IO.Abstractions.FileSystem(),
                null, settings, NullLogger<FileSystemImportExecutor>.Instance);

            // MoveCleanup is given no destination folder; the import must still enqueue the file
            // and delete the source.
            await executor.Execute(new LegacyIndexingPage(ria, settings), new FileSystemImport
            {
                ImportDirectory = importFolder, Enabled = true, Cleanup = new PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups.MoveCleanup()
            }, CancellationToken.None);
        }

        await _store.Project();
        using var read = _store.Services.CreateScope();
        // Single also proves that exactly one item was created from the one settled file.
        var item = read.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking().Include(i => i.File).Single();
        Assert.Equal("scan.pdf", item.File.Name);
        Assert.False(File.Exists(scanned));
    }
}

/// <summary>
/// The web host's file-creation service over the file-management facade (the host's own class
/// lives in the web app, 089): files are created and read back from the store.
/// </summary>
internal sealed class FileCreation : IFileCreationFacade
{
    private readonly IFileStorageRepository _repository;
    private readonly FilesystemFacade _facade;

    public FileCreation(IFileStorageRepository repository)
    {
        _repository = repository;
        // The facade is built over the same repository that Get reads from, so each id it returns
        // can be resolved right away.
        _facade = new FilesystemFacade(repository, new System.IO.Abstractions.FileSystem());
    }

    /// <summary>
    /// Every member follows the same pattern: the facade does the work and returns an id, and the
    /// file is then read back from the repository to return an IFile.
    /// </summary>
    public async Task<IFile> Create(Stream data, string name, PriraTor.WebApps.Metadata.IMetadataCollection metadata, System.Security.Principal.IPrincipal user = null) =>
        _repository.Get(await _facade.Create(data, name, metadata, user));

    public async Task<IFile> ImportBundle(Stream data, System.Security.Principal.IPrincipal user = null) =>
        _repository.Get(await _facade.ImportBundle(data, user));

    public async Task<IFile> Update(FileId id, Stream subject = null, PriraTor.WebApps.Metadata.IMetadataCollection metadata = null, string name = null) =>
        _repository.Get(await _facade.Update(id, subject, metadata, name));
}
