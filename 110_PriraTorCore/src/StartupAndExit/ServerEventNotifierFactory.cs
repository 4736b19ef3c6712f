/*
 * Builds the server's event notifier. It uses OIEventLog.EventLog when that is set, and otherwise
 * a static event-log notifier named after the instance. The result is wrapped so application info
 * is added and each event is also written to the logger.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Logging;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public class ServerEventNotifierFactory : IEventNotifierFactory
{
    private readonly IApplicationInfo _applicationInfo;
    private ILogger _logger;

    public ServerEventNotifierFactory(IApplicationInfo application_info, ILogger logger)
    {
        _applicationInfo = application_info;
        _logger = logger;
    }

    public IEventNotifier Create()
    {
        IEventNotifier notifier;

		notifier = OIEventLog.EventLog == null ? new StaticEventLogEventNotifier(_applicationInfo.ApplicationInstanceNameWithSpace) : new EventLogEventNotifier(OIEventLog.EventLog);

        return new EventNotifierWithLogging(_logger, new EventNotifierWithApplicationInfo(notifier));
    }
}
