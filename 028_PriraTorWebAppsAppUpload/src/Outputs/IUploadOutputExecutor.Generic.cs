/*
 * Typed executor contract: settings arrive as their concrete output type, and the `in` modifier
 * lets an executor for a base settings type serve derived ones.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Upload;
using Serilog;

namespace PriraTor.WebApps.App.Upload.Outputs
{
    public interface IUploadOutputExecutor<in TSettings> : IUploadOutputExecutor where TSettings : IUploadOutput
    {
        Task Execute(IUploadPage page, TSettings outputSettings, UploadOutputContext context, 
            ILogger logger, CancellationToken cancellationToken);
    }
}
