/*
 * Runs the process as a Windows service. Start and stop requests from the service control manager
 * go straight to the injected IServiceEvents. The constructor points the service's event log at
 * the Application log under the given service name and hands that log to OIEventLog.
 */
using System.ComponentModel;
using System.ServiceProcess;
using PriraTor.Core.Logging;
using PriraTor.Core.Server;

namespace PriraTor.Core.Server;

public class ServiceShell : ServiceBase
{
    private readonly IServiceEvents _serviceEvents;
    private IContainer? components;

    public ServiceShell(string service_name,
                        IServiceEvents service_events)
    {
        _serviceEvents = service_events;

        InitializeComponent();

        // The event source comes from the constructor argument, while ServiceName itself is the
        // fixed value set in InitializeComponent just before.
        EventLog.Source = service_name;
        EventLog.Log = "Application";

        OIEventLog.EventLog = EventLog;
    }

    protected override void OnStart(string[] args)
    {
        _serviceEvents.OnStart();
    }

    protected override void OnStop()
    {
        _serviceEvents.OnStop();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ServiceName = "PriraTor Routing";
    }
}
