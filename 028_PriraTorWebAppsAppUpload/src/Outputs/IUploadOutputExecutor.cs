/*
 * Executor contract taking settings as the base IUploadOutput, so callers can run an output
 * without knowing its concrete settings type.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Upload;
using Serilog;

namespace PriraTor.WebApps.App.Upload.Outputs
{
    public interface IUploadOutputExecutor
    {
        Task Execute(IUploadPage page, IUploadOutput outputSettings, UploadOutputContext context, 
            ILogger logger, CancellationToken cancellationToken);
    }
}
