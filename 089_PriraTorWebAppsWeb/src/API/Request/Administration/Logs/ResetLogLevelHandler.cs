/*
 * Resets logging by setting the minimum level of the shared level switch back to Information; the
 * change applies at once to loggers that read this switch.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Requests.Logs;
using MediatR;
using Serilog.Events;

namespace PriraTor.WebApps.Web.API.Request.Administration.Logs
{
    public class ResetLogLevelHandler : IRequestHandler<ResetLogLevel>
    {
        public Task Handle(ResetLogLevel request, CancellationToken cancellationToken)
        {
            LoggerConfiguration.LevelSwitch.MinimumLevel = LogEventLevel.Information;
            return Unit.Task;
        }
    }
}
