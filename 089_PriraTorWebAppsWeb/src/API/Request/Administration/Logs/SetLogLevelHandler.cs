/*
 * Changes the minimum level of the shared level switch at run time, converting the requested
 * Microsoft.Extensions.Logging level to its Serilog equivalent; ResetLogLevelHandler later returns
 * it to Information.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Requests.Logs;
using MediatR;
using Serilog.Extensions.Logging;

namespace PriraTor.WebApps.Web.API.Request.Administration.Logs
{
    public class SetLogLevelHandler : IRequestHandler<SetLogLevel>
    {
        public Task Handle(SetLogLevel request, CancellationToken cancellationToken)
        {
            LoggerConfiguration.LevelSwitch.MinimumLevel = LevelConvert.ToSerilogLevel(request.Level);
            return Unit.Task;
        }
    }
}
