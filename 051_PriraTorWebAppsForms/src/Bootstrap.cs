/*
 * Runs the forms application's startup sequence. It creates an internal data directory, then
 * bootstraps the SQLite event store, the read model, the submission and payment process managers,
 * and finally throughput. Each step is awaited before the next begins, so they always run in this
 * fixed order.
 */
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Process_Managers;
using PriraTor.WebApps.Forms.ReadModel;
using PriraTor.WebApps.Forms.Throughput;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Util.FileSystem;

namespace PriraTor.WebApps.Forms
{
    public class Bootstrap
    {
        private readonly SqliteReadModel _readModel;
        private readonly SqliteEventBootstrapper _sqliteEventBootstrapper;
        private readonly SubmissionProcessManagerContext _submissionPm;
        private readonly PaymentProcessManagerContext _paymentPm;
        private readonly IFileSystem _filesystem;
        private readonly IThroughputBootstrap _throughputBootstrap;
        private readonly IPoolUpdater _poolUpdater;
        private readonly ILicenseManager _license;

        public Bootstrap(SqliteReadModel readModel, SqliteEventBootstrapper sqliteEventBootstrapper, SubmissionProcessManagerContext submissionPm, PaymentProcessManagerContext paymentPm, IFileSystem filesystem, IThroughputBootstrap throughputBootstrap, IPoolUpdater poolUpdater, ILicenseManager license)
        {
            _readModel = readModel;
            _sqliteEventBootstrapper = sqliteEventBootstrapper;
            _submissionPm = submissionPm;
            _paymentPm = paymentPm;
            _filesystem = filesystem;
            _throughputBootstrap = throughputBootstrap;
            _poolUpdater = poolUpdater;
            _license = license;
        }

        /// <summary>
        /// The cancellation token reaches every async step except the throughput bootstrap call.
        /// Directory creation is synchronous.
        /// </summary>
        public async Task Run(CancellationToken cancellationToken)
        {
            // Runs only if the directory is missing. An existing directory is left untouched, so
            // repeated runs are harmless here.
            _filesystem.DirectoryInfo.FromDirectoryName("~/App_Data/_internal/forms").CreateIfNotExists();

            await _sqliteEventBootstrapper.Bootstrap(cancellationToken);
            await bootstrapReadDb(cancellationToken);
            await bootstrapProcessManagers(cancellationToken);
            await bootstrapThroughput(cancellationToken);
        }

        private async Task bootstrapThroughput(CancellationToken cancellationToken)
        {
            await _throughputBootstrap.Bootstrap();
            // Passes the license and quota read from the license manager at this moment, after the
            // throughput bootstrap has completed.
            await _poolUpdater.Update(_license.License, _license.LicenseQuota, cancellationToken);
        }

        private async Task bootstrapProcessManagers(CancellationToken cancellationToken)
        {
            // Submission runs first, then payment. The payment manager's bootstrap starts only
            // after the submission manager's bootstrap finishes.
            await _submissionPm.Bootstrap(cancellationToken);
            await _paymentPm.Bootstrap(cancellationToken);
        }

        private async Task bootstrapReadDb(CancellationToken cancellationToken)
        {
            // If the read model already exists, both setup and replay are skipped, so this method
            // never rebuilds an existing read model.
            if (_readModel.Exists) return;
            await _readModel.Bootstrap(cancellationToken);
            // Replay runs only on a freshly bootstrapped read model, after Bootstrap has
            // completed.
            await _readModel.Replay(cancellationToken);
        }
    }
}
