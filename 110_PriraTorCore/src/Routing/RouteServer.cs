/*
 * Runs the routing loop on a dedicated thread and reports why it ended through the Aborting event.
 * Start builds a fresh RouteServerContext whose two token sources control the loop: Stop cancels
 * the normal token, and Terminate cancels the fatal one while running. Run checks configuration
 * and the routing folder, blocks on RouteLoop.Execute, stops the timeout monitor and raises
 * Aborting with a reason derived from which token fired and the run-once setting. Status and the
 * thread are written on one thread and read on others, so both fields are volatile.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Server;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Routing.Notifications;
using PriraTor.Core.Server;
using PriraTor.IO;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;
using FluentResults;
using MediatR;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing;

internal sealed class RouteServer : IRouteServer, IDisposable
{
    private readonly IGlobalCountersService _globalCounters;
    private readonly IKfiGlobalsService _kfiGlobalVariables;
    private RouteServerContext _context;
    private volatile Thread _thread;
    private readonly IRouteTimeoutMonitor _timeoutMonitor;
    private readonly RouteServiceKiller _routeServiceKiller;
    private readonly IMediator _mediator;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;
    private bool _isDisposed;
    /// <summary>
    /// Becomes Running only when the worker enters Run and returns to Stopped in its finally block,
    /// whatever the outcome.
    /// </summary>
    private volatile ServerStatus _status = ServerStatus.Stopped;

    internal RouteServer(IServerIdentification server_identification, AppContext app_context,
        IGlobalCountersService global_counters, IKfiGlobalsService kfi_global_variables,
        AppServiceHost service_host, RouteChainManager route_chain_manager, IRouteEvents events_handler,
        RouteServerMetrics metrics, IRouteTimeoutMonitor timeout_monitor, RouteServiceKiller route_service_killer,
        IMediator mediator, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
    {
        Identification = server_identification;
        AppContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        _globalCounters = global_counters;
        _kfiGlobalVariables = kfi_global_variables ?? throw new ArgumentNullException(nameof(kfi_global_variables));
        Host = service_host ?? throw new ArgumentNullException(nameof(service_host));
        RouteChainManager = route_chain_manager;
        EventsHandler = events_handler ?? throw new ArgumentNullException(nameof(events_handler));
        DocumentErrors = ApplicationInstance.Errors;
        Metrics = metrics;
        _timeoutMonitor = timeout_monitor;
        _routeServiceKiller = route_service_killer;
        _mediator = mediator;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;
    }

    #region IRouteServer Members

    public IServerIdentification Identification { get; }

    public event EventHandler<AbortReason> Aborting;

    public AppContext AppContext { get; }

    public AppServiceHost Host { get; }

    /// <summary>
    /// Returns the <see cref="ServerStatus"/> of the server.
    /// </summary>
    public ServerStatus Status => _status;

    /// <summary>
    /// Contains information about any errors that will prevent the processing of certain documents. The processing
    /// of the document will continue with other routes.
    /// </summary>
    public ApplicationErrors DocumentErrors { get; }

    /// <summary>
    /// Overall manager for all the routes.
    /// </summary>
    public RouteChainManager RouteChainManager { get; }

    public RouteServerMetrics Metrics { get; }

    public IRouteEvents EventsHandler { get; }

    /// <summary>
    /// Start the server if not already running.
    /// </summary>
    public void Start()
    {
        // Status flips to Running on the worker thread, not here, so this check sees Running only
        // once a previous thread has entered Run.
        if (_status == ServerStatus.Running)
            throw new InvalidOperationException("Already started");

        // Each run gets new token sources, so a Stop or Terminate from an earlier run does not
        // leave the new run already cancelled.
        _context?.Dispose();
        _context = new RouteServerContext(Metrics);

        ApplicationInstance.Errors.Reset();

        // Create thread and start it
        _thread = new Thread(Run)
        {
            Name = "RouteServer",
            IsBackground = false
        };
        // As a foreground thread it keeps the process alive until Run returns. The apartment state
        // has to be set before the Start call that follows.
        _thread.SetApartmentState(ApartmentState.MTA);

        _logger.LogInformation("RouteServer - Starting thread");
        _thread.Start();
    }

    private void Run()
    {
        _logger.LogInformation("Starting routing");
        _status = ServerStatus.Running;

        try
        {
            // On failure EnsureValidConfiguration has already raised Aborting, so returning here
            // skips the second Aborting call at the end; the finally block still resets the
            // status.
            if (!EnsureValidConfiguration())
                return;
            
            //reset this when started (the user may request it to run once more when the service exits)
           if (AppContext.Startup.AutoStart.Action == StartupAndExit.AutoStartActions.RunRoute)
                AppContext.Startup.AutoStart.Action = StartupAndExit.AutoStartActions.None;

            var routes_folder = @AppFolderPaths.Routing(AppContext);
            if (!Directory.Exists(routes_folder))
            {
                // If the folder is missing and cannot be created, routing aborts with FatalError
                // before any route runs.
                if (DirectoryUtil.Create(routes_folder, _logger) != FileSystemResult.Success)
                {
                    _eventNotifier.NotifyWarning(new NotificationEvent(
                        $"Create routing folder '{routes_folder}' failed, aborting process", string.Empty));

                    Aborting?.Invoke(this, AbortReason.FatalError);
                    return;
                }
            }

            try
            {
                var license_manager = new LicenseManager(AppContext, _eventNotifier, _logger);
                var factory = new NotificationHandlerFactory(AppContext, ApplicationInstance.ApplicationInfo, _eventNotifier, _logger);
                var aborting_notification_handler = factory.CreateAbortingNotificationHandler();

                var route_loop = new RouteLoop(AppContext, _globalCounters, _kfiGlobalVariables, RouteChainManager,
                    _context, EventsHandler, DocumentErrors, Host.ItemProgressFactory, license_manager, 
                    aborting_notification_handler, _mediator, _eventNotifier, _memoryServices, _logger);
                
                // Blocks this worker thread until the async loop finishes. The first token asks
                // for an orderly stop; the second signals a fatal abort.
                route_loop.Execute(_context.CancelTokenSource.Token, _context.AbortFatalTokenSource.Token)
                    .GetAwaiter()
                    .GetResult();
            }
            catch (OperationCanceledException exception)
            {
                // Cancellation is the expected way out of the loop, so it is logged only at debug
                // level and execution goes on to choose the abort reason.
                _logger.LogDebug("(suppressed error) {ex}", exception);
            }

            // Tells the monitor that routing has ended; in RouteMonitorTimer this zeroes the
            // stopwatch, so later ticks raise no timeout.
            _timeoutMonitor.Stop();

            // The fatal token is checked first, so if both Stop and Terminate fired the reason is
            // FatalError. Otherwise a run-once start reports ExitRequested and any other end
            // reports StopRequested.
            if (_context.AbortFatalTokenSource.IsCancellationRequested)
                Aborting?.Invoke(this, AbortReason.FatalError);
            else if(AppContext.Startup.RunRoutingOnceOnly)
                Aborting?.Invoke(this, AbortReason.ExitRequested);
            else
                Aborting?.Invoke(this, AbortReason.StopRequested);
        }
        catch (Exception exception)
        {
            // Any other exception, including one from the folder checks or RouteLoop, ends routing
            // as FatalError.
            _logger.LogError("{ex}", exception);
            Aborting?.Invoke(this, AbortReason.FatalError);
        }
        finally
        {
            _logger.LogInformation("Routing stopped");
            _status = ServerStatus.Stopped;
        }
    }

    /// <summary>
    /// Only run-once starts, or starts with the web service disabled, have their routes checked.
    /// These need a primary route and at least one enabled route; on failure the method warns,
    /// raises Aborting with FatalError and returns false.
    /// </summary>
    private bool EnsureValidConfiguration()
    {
        //Not running as a service, don't check anything about enabled routes, exiting is controlled by the user interface and therefore may be late
        //So a route may be manually enabled later.
        //If the EnableWebService = false ,Then routing engin   Assume that user have to enable webservice in order to have a running engine code
        if (AppContext.AppConfig.ServerSettings.EnableWebService && !AppContext.Startup.RunRoutingOnceOnly)
            return true;

        var route_chain = new RouteChain(AppContext.AppConfig.Routes, RouteChainManager.Current);
        if (route_chain.PrimaryRoute == null)
        {
            _eventNotifier.NotifyWarning(new NotificationEvent(
                "There are no routes configured to run, aborting process", string.Empty));

            Aborting?.Invoke(this, AbortReason.FatalError);
            return false;
        }

        // A chain with a primary route can still have every route disabled, which is rejected here
        // too.
        if (!route_chain.Any(route => route.Enabled))
        {
            _eventNotifier.NotifyWarning(new NotificationEvent(
                "There are no routes enabled in the route chain, aborting process", string.Empty));

            Aborting?.Invoke(this, AbortReason.FatalError);
            return false;
        }

       return true;
    }

    /// <summary>
    /// Stop the server (but don't wait for it). When the server has shut down, a <see cref="RouteServer.Aborting"/>
    /// event is sent.
    /// </summary>
    public void Stop()
    {
        _logger.LogInformation("RouteServer - Stopping thread");

        // Only requests cancellation; the worker notices it inside RouteLoop and raises Aborting
        // itself. Before the first Start no context exists, and this does nothing.
        _context?.CancelTokenSource.Cancel();
    }

    public bool Wait(TimeSpan timeout)
    {
        if (_thread != null && _thread.IsAlive)
        {
            _logger.LogInformation(
                $"RouteServer - Waiting for thread completion. Timeout={timeout.TotalMilliseconds}ms");
            
            // Returns false if the thread is still alive when the timeout expires, and true when
            // no thread was started or it has already ended.
            return _thread.Join(timeout);
        }

        return true;
    }

    // Implement IDisposable
    private void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Releases only the context's token sources; the worker thread is neither stopped
                // nor joined here.
                _context?.Dispose();
            }

            _isDisposed = true;
        }
    }
    
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Aborts routing while it is running, otherwise kills the routing process
    /// </summary>
    public void Terminate()
    {
        // While routing runs, cancelling the fatal token makes Run report FatalError. In any other
        // status the routing process is killed through RouteServiceKiller.
        if (_status == ServerStatus.Running)
            _context?.AbortFatalTokenSource.Cancel();
        else
            _routeServiceKiller.Kill();
    }
    #endregion
}
