// Written for the build: the log verbosity requests that AdministrationLogsController sends (not shipped);
// the web host (089) handles them over its logging level switch.
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Logs;

public class SetLogLevel : IRequest
{
    public SetLogLevel(LogLevel level) => Level = level;

    public LogLevel Level { get; }
}

public class ResetLogLevel : IRequest
{
}

public class GetLogLevel : IRequest<LogLevel>
{
}
