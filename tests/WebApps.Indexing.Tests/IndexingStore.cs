using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Sqlite;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests;

/// <summary>
/// The indexing app's stores as the web app joins them, on SQLite in a temporary folder: commands go
/// through their MediatR handlers into the SQLite event store, the projection streamer replays them
/// into the SQLite read model, and files live in the file-management store.
/// </summary>
public sealed class IndexingStore : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("indexing-app-").FullName;
    public ServiceProvider Services { get; }
    private readonly DbContextOptions _files;
    private readonly FileStore _fileStore;

    /// <param name="configure">Further services of the app that a test joins in (its page settings, coordinators).</param>
    public IndexingStore(Action<IServiceCollection> configure = null)
    {
        var events = Path.Combine(Folder, "events.db3");
        new SqliteEventBootstrapper(events).Bootstrap(CancellationToken.None).GetAwaiter().GetResult();
        _files = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(Folder, "files.db3")}").Options;
        using (var context = new FileStorageContext(_files))
            context.Database.EnsureCreated();
        _fileStore = new FileStore(Path.Combine(Folder, "files"), new System.IO.Abstractions.FileSystem());
        var read = $"Data Source={Path.Combine(Folder, "read.db3")}";
        var services = new ServiceCollection()
            .AddSingleton<IEventStorage<IDomainEvent>>(new SqliteEventStorage<IDomainEvent>(events))
            .AddScoped<IIdentityMap<IDomainEvent>, IdentityMap<IDomainEvent>>()
            .AddScoped<IEventStoreUnitOfWork<IDomainEvent>>(sp => new EventStoreUnitOfWork<IDomainEvent>(
                new NullBus(), sp.GetRequiredService<IEventStorage<IDomainEvent>>(), sp.GetRequiredService<IIdentityMap<IDomainEvent>>()))
            .AddScoped<PriraTor.WebApps.Common.Domain.IUnitOfWork>(sp => sp.GetRequiredService<IEventStoreUnitOfWork<IDomainEvent>>())
            .AddScoped<IRepository<IDomainEvent>, Repository<IDomainEvent>>()
            .AddDbContext<IndexingReadContext, IndexingSqliteReadContext>(o => o.UseSqlite(read))
            .AddSingleton<IReadProjector>(new SqliteProjector(read))
            .AddScoped<IReadBootstrap, SqliteReadBootstrap>()
            .AddScoped(_ => new FileStorageContext(_files))
            .AddSingleton<IFileStore>(_fileStore)
            .AddSingleton<PriraTor.WebApps.Indexing.IPreProcessingRepository>(
                new PriraTor.WebApps.Indexing.FilesystemProcessingRepository(Path.Combine(Folder, "processing"), new System.IO.Abstractions.FileSystem()))
            .AddScoped<IFileStorageRepository, FileStorageRepository>()
            .AddSingleton(new SettingsModel())
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddSingleton(typeof(Microsoft.Extensions.Logging.ILogger<>), typeof(NullLogger<>))
            .AddTransient<IndexingProjectionStreamer>()
            .AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(IndexingProjectionStreamer).Assembly));
        configure?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public async Task<T> Send<T>(IRequest<T> request)
    {
        using var scope = Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    public async Task Send(IRequest request)
    {
        using var scope = Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    /// <summary>Bootstraps the read model and replays the stored events into it.</summary>
    public async Task Project()
    {
        using var scope = Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<IReadBootstrap>().Bootstrap();
        await scope.ServiceProvider.GetRequiredService<IndexingProjectionStreamer>().Project(CancellationToken.None);
    }

    /// <summary>
    /// Runs a job while the read model is kept up to date, as the app's projection host does: jobs
    /// that read their next batch from the read model see the effect of their own commands.
    /// </summary>
    public async Task WhileProjecting(Func<Task> job)
    {
        var run = Task.Run(job);
        while (!run.IsCompleted)
        {
            await Project();
            await Task.WhenAny(run, Task.Delay(50));
        }
        await run;
    }

    /// <summary>Stores a file the way an import does and returns its id.</summary>
    public async Task<Guid> StoreFile(string name, byte[] content)
    {
        using var context = new FileStorageContext(_files);
        return await new FilesystemFacade(new FileStorageRepository(context, _fileStore), new System.IO.Abstractions.FileSystem())
            .Create(new MemoryStream(content), name, new MetadataCollection());
    }

    public void Dispose()
    {
        Services.Dispose();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(Folder, true);
    }
}

/// <summary>A bus that publishes nothing: the units of work commit through it.</summary>
internal class NullBus : IBus
{
    public void Publish(object message) { }
    public void Publish(IEnumerable<object> messages) { }
    public Task Commit(CancellationToken ct, Guid? correlationId = null, Guid? causationId = null) => Task.CompletedTask;
    public void Rollback() { }
}
