/*
 * Prepares the forms module at startup. Run creates the internal forms data directory, bootstraps
 * the event store, sets up and replays the forms read model, and finally bootstraps the process
 * managers. Each step is awaited before the next starts, so the read model is replayed only after
 * the event store bootstrap has completed, and the process managers start only after the replay.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Pages;
using PriraTor.WebApps.Forms.Pages.EventStore;
using PriraTor.WebApps.Forms.Process_Managers;
using PriraTor.WebApps.Forms.ReadModel;
using PriraTor.WebApps.Forms.Submissions;
using PriraTor.WebApps.Forms.Submissions.EventStore;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Util.FileSystem;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Forms;

public class FormsBootstrap
{
    private readonly IFormsProjector _readModel;
    private readonly IEventBootstrapper _eventBootstrapper;
    private readonly IFormsProcessManagerBootstrap _pmBootstrap;
    private readonly IFileSystem _filesystem;
    private readonly ILicenseManager _license;
    private readonly FormsProcessManagerReplay _replay;

    public FormsBootstrap(IFormsProjector readModel, IEventBootstrapper eventBootstrapper, IFileSystem filesystem, ILicenseManager license, FormsProcessManagerReplay replay, IFormsProcessManagerBootstrap pmBootstrap)
    {
        _readModel = readModel;
        _eventBootstrapper = eventBootstrapper;
        _filesystem = filesystem;
        _license = license;
        _replay = replay;
        _pmBootstrap = pmBootstrap;
    }

    public async Task Run(CancellationToken cancellationToken)
    {
        _filesystem.DirectoryInfo.FromDirectoryName("~/App_Data/_internal/forms").CreateIfNotExists();
        await _eventBootstrapper.Bootstrap(cancellationToken);
        await bootstrapReadDb(cancellationToken);
        await bootstrapProcessManagers(cancellationToken);
    }

    private async Task bootstrapProcessManagers(CancellationToken cancellationToken)
    {
        await _pmBootstrap.Bootstrap(cancellationToken);
    }

    private async Task bootstrapReadDb(CancellationToken cancellationToken)
    {
        await _readModel.Bootstrap(cancellationToken);
        // Bootstrap is awaited before Replay, so the replay runs against a read store that has
        // already been set up.
        await _readModel.Replay(cancellationToken);
    }
}
