using PriraTor.WebApps.Administration.API.Models.Logs;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs;

/// <summary>
/// Lists the log files in the local log directory.
/// </summary>
public class GetLocalLogsRequest : IRequest<IEnumerable<LogModel>>
{
}
