/*
 * Finds the executor for an upload output by its settings' runtime type, resolving it from the
 * Autofac lifetime scope. UploadService calls For once per enabled output during a commit.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload.Outputs;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using Serilog;

namespace PriraTor.WebApps.App.Upload.Outputs
{
    public class OutputResolvingFactory
    {
        private readonly ILifetimeScope _scope;
        private readonly ILogger _logger = Log.ForContext<UploadService>();

        public OutputResolvingFactory(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public Task<IUploadOutputExecutor> For(IUploadOutput uploadSettings)
        {
            // The generic interface is closed over the concrete settings type. For example,
            // AzureBlobStorageUploadOutput asks the scope for
            // IUploadOutputExecutor<AzureBlobStorageUploadOutput>, which
            // AzureBlobStorageUploadExecutor implements through its base class.
            var type = typeof(IUploadOutputExecutor<>).MakeGenericType(uploadSettings.GetType());

            if (_scope.TryResolve(type, out var output))
            {
                return Task.FromResult((IUploadOutputExecutor) output);
            }

            // An unregistered settings type is logged and then raised as
            // InvalidOperationException, which CommitSession treats as a failed output.
            _logger.Warning("Failed to resolve executor for {stage}", uploadSettings);

            throw new InvalidOperationException("Unable to find upload executor");
        }
    }
}
