/*
 * Bridges the untyped executor call to a strongly typed one. The non-generic Execute checks the
 * settings object against TSettings and forwards to the abstract overload that concrete executors
 * implement, so each subclass receives only its own settings type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload.Outputs;
using Serilog;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    
    public abstract class UploadOutputExecutorBase<TSettings> : IUploadOutputExecutor<TSettings>
        where TSettings : class, IUploadOutput
    {
        public Task Execute(IUploadPage page, IUploadOutput outputSettings, UploadOutputContext context, ILogger logger,
            CancellationToken cancellationToken)
        {
            // A settings object of another type fails this pattern test, and so does null, so both
            // cause ArgumentException before any subclass code runs.
            if (!(outputSettings is TSettings data))
            {
                throw new ArgumentException("Configuration not a valid type", nameof(outputSettings));
            }

            return Execute(page, data, context, logger, cancellationToken);
        }

        public abstract Task Execute(IUploadPage page, TSettings outputSettings, UploadOutputContext context,
            ILogger logger, CancellationToken cancellationToken);
    }
    
}
