/*
 * Prepares the indexing module for start-up in a fixed sequence. It creates the local indexing
 * folder, bootstraps the event store, the read store and the file database, replays stored events
 * into the read model, and rebuilds the process managers last. Run is the only entry point. Each
 * stage is awaited before the next one starts, so a stage that throws stops all the stages after
 * it.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using PriraTor.WebApps.Indexing.ReadModel;
using Serilog;

namespace PriraTor.WebApps.Indexing;

public class Bootstrap
{
    private readonly IEventBootstrapper _event;
    private readonly ILogger _logger = Log.ForContext<Bootstrap>();
    private readonly IFileDbBootstrap _files;
    private readonly IFileSystem _filesystem;
    private readonly IProcessManagerBootstrap _pm;
    private readonly IReadBootstrap _read;
    private readonly IndexingProjectionStreamer _streamer;

    public Bootstrap(IndexingProjectionStreamer streamer, IEventBootstrapper @event, IReadBootstrap read, IProcessManagerBootstrap pm,
        IFileDbBootstrap files, IFileSystem filesystem)
    {
        _streamer = streamer;
        _event = @event;
        _read = read;
        _pm = pm;
        _files = files;
        _filesystem = filesystem;
    }

    public async Task Run(CancellationToken cancellationToken)
    {
        ensureLocalDirectoryCreated();
        await bootstrapEvents(cancellationToken);
        await bootstrapRead();
        await bootstrapFiles();
        await replayReadModel(cancellationToken);
        await rebuildProcessManager(cancellationToken);
    }


    /// <summary>
    /// Creates the indexing folder only when it is missing. The relative path goes to the injected
    /// file system exactly as written.
    /// </summary>
    private void ensureLocalDirectoryCreated()
    {
        if (!_filesystem.Directory.Exists("~/App_Data/_internal/indexing"))
        {
            _filesystem.Directory.CreateDirectory("~/App_Data/_internal/indexing");
        }
    }

    /// <summary>
    /// The files folder is created before the file database bootstrap is awaited. An existing
    /// folder is left as it is.
    /// </summary>
    private async Task bootstrapFiles()
    {
        if (!_filesystem.Directory.Exists("~/App_Data/_internal/files"))
        {
            _filesystem.Directory.CreateDirectory("~/App_Data/_internal/files");
        }

        await _files.Bootstrap();
    }

    private async Task bootstrapRead()
    {
        await _read.Bootstrap();
    }

    private async Task rebuildProcessManager(CancellationToken cancellationToken)
    {
        await _pm.Bootstrap(cancellationToken);
    }

    private async Task bootstrapEvents(CancellationToken cancellationToken)
    {
        await _event.Bootstrap(cancellationToken);
    }

    private async Task replayReadModel(CancellationToken cancellationToken)
    {
        _logger.Information("Replaying events to read model prior to general catch-up");
        // The second argument is true for this start-up replay. The log lines around it mark the
        // replay as running before general catch-up.
        await _streamer.Project(cancellationToken, true);
        _logger.Information("Event replay complete");
    }
}
