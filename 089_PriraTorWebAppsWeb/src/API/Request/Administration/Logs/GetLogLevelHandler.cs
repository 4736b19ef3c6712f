/*
 * Answers a log level query by reading the minimum level of the shared
 * LoggerConfiguration.LevelSwitch and converting it from Serilog's level to the
 * Microsoft.Extensions.Logging equivalent.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Requests.Logs;
using MediatR;
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;

namespace PriraTor.WebApps.Web.API.Request.Administration.Logs
{
    public class GetLogLevelHandler : IRequestHandler<GetLogLevel, LogLevel>
    {
        public Task<LogLevel> Handle(GetLogLevel request, CancellationToken cancellationToken)
        {
            return Task.FromResult(LevelConvert.ToExtensionsLevel(LoggerConfiguration.LevelSwitch.MinimumLevel));
        }
    }
}
