/*
 * Checks that the recycling controller's metadata download returns a file's stored metadata as a
 * JSON file and refuses an unknown file id. A file-backed SQLite database and a disk file store
 * are built under a temporary folder, and the schema is created once in the constructor. MediatR
 * handlers resolve the scoped repository from the scope the test opens. The file created through
 * FilesystemFacade and the controller's request therefore share one context.
 */
using System.IO.Abstractions;
using System.Text.Json;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// A recycled item's file metadata downloaded through the administration API's recycling controller, from the
/// file store (049) on SQLite and disk as the import leaves it.
/// </summary>
public sealed class RecycledFileMetadataTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("admin-recycled-").FullName;
    private readonly ServiceProvider _services;

    public RecycledFileMetadataTests()
    {
        // pooling=false makes the SQLite file handle close as each connection closes, so Dispose
        // can delete the folder.
        var files = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(_root, "files.db3")};pooling=false").Options;
        // The schema is created on a short-lived context; the scoped contexts registered below
        // open the same file later.
        using (var context = new FileStorageContext(files))
            context.Database.EnsureCreated();
        var fileStore = new FileStore(Path.Combine(_root, "files"), new FileSystem());
        _services = new ServiceCollection()
            .AddScoped(_ => new FileStorageContext(files))
            .AddSingleton<IFileStore>(fileStore)
            .AddScoped<IFileStorageRepository, FileStorageRepository>()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationIndexingRecyclingController).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        _services.Dispose();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task A_files_metadata_is_downloaded_as_json_named_after_the_file_and_an_unknown_file_is_not_found()
    {
        using var scope = _services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
        // Stores a 12-byte file with one metadata item, which gives the download a known name and
        // content.
        Guid fileId = await new FilesystemFacade(repository, new FileSystem())
            .Create(new MemoryStream(new byte[12]), "invoice-7.pdf", new MetadataCollection([new SingleMetadataItem("supplier", "Acme Pty")]));
        var recycling = new AdministrationIndexingRecyclingController(scope.ServiceProvider.GetRequiredService<IMediator>());

        // The first argument, the recycling item id, is a random Guid. The download still
        // succeeds, which shows the metadata is found by file id.
        var download = Assert.IsType<FileStreamResult>(await recycling.DownloadRecyclingItemMetadata(Guid.NewGuid(), fileId, default));

        // The name drops the file's extension and appends .metadata.json: invoice-7.pdf becomes
        // invoice-7.metadata.json.
        Assert.Equal("invoice-7.metadata.json", download.FileDownloadName);
        using var json = await JsonDocument.ParseAsync(download.FileStream);
        Assert.Contains("Acme Pty", json.RootElement.GetProperty("supplier").GetRawText());
        // An unknown file id surfaces as an HttpResponseException with status 404 rather than as
        // an empty result.
        var unknown = await Assert.ThrowsAsync<HttpResponseException>(() => recycling.DownloadRecyclingItemMetadata(Guid.NewGuid(), Guid.NewGuid(), default));
        Assert.Equal(404, unknown.Status);
    }
}
