/*
 * Tracks how long the current route run or document batch has been processing and raises MediatR
 * notifications when it first passes the configured limit and again when timing restarts. A
 * thread-pool timer polls a shared stopwatch once a minute. The Set methods restart that stopwatch
 * through Reset. A non-empty _eventId marks a timeout as open, so the timeout is reported once and
 * later resolved under the same id.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Timer = System.Threading.Timer;
using PriraTor.Core.Documents;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

internal class RouteMonitorTimer : IRouteTimeoutMonitor, IDisposable
{
    private readonly Timer _timer;
    private readonly IRouteTimeoutLimitQuery _routeTimeoutLimitQuery;
    private readonly IMediator _mediator;
    private readonly ILogger _logger;
    private readonly Stopwatch _stopwatch;
    /// <summary>
    /// Guid.Empty means no timeout is open; any other value is the id shared by the timeout and
    /// resolved notifications.
    /// </summary>
    private Guid _eventId = Guid.Empty;
    private string _routeName;
    private SourceFile _sourceDocument;
    private bool _isDisposed;

    public RouteMonitorTimer(IRouteTimeoutLimitQuery route_timeout_limit_query, IMediator mediator, ILogger logger)
    {
        // The first tick comes after 61 s and then every 60 s, so a breach is noticed up to about
        // a minute late. Until a Set method starts the stopwatch, its elapsed time stays zero.
        _timer = new Timer(TimerElapsed, null, 61000, 60000);
        _routeTimeoutLimitQuery = route_timeout_limit_query;
        _mediator = mediator;
        _logger = logger;
        _stopwatch = new Stopwatch();
        _routeName = string.Empty;
    }

    private void TimerElapsed(object state)
    {
        if (_stopwatch.ElapsedMilliseconds > _routeTimeoutLimitQuery.MaxAllowedProcessingMilliseconds &&
            _eventId == Guid.Empty)
        {
            _eventId = Guid.NewGuid();
            var notification = new RouteProcessingTimeoutNotification(_eventId, _routeName, _sourceDocument,
                _routeTimeoutLimitQuery.MaxAllowedProcessingMilliseconds, _stopwatch.ElapsedMilliseconds);

            _mediator.Publish(notification);
        }
    }

    public void SetRouteStart(string route_name)
    {
        _routeName = route_name;
        Reset();
    }

    public void SetBatchStartOrContinue(SourceFile source_document)
    {
        // A new document (different Guid) restarts timing, but repeated calls for the same
        // document keep the clock running. A null argument always restarts.
        if (source_document == null || source_document.Guid != _sourceDocument?.Guid)
        {
            _sourceDocument = source_document;
            Reset();
        }
    }

    public void SetBatchComplete()
    {
        // Reset runs before the document is cleared, so any resolved notification still names the
        // batch's document.
        Reset();
        _sourceDocument = null;
    }

    public void Stop()
    {
        _stopwatch.Reset();
    }

    private void Reset()
    {
        if (_eventId != Guid.Empty)
        {
            var notification = new RouteProcessingTimeoutResolvedNotification(_eventId, 
                _routeName, 
                _sourceDocument,
                _stopwatch.ElapsedMilliseconds);

            // Elapsed time is captured in the notification before the restart, so the resolved
            // message reports the full run rather than zero.
            _stopwatch.Restart();
            _eventId = Guid.Empty;

            _mediator.Publish(notification);
        }
        else
        {
            _stopwatch.Restart();
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                try
                {
                    _timer.Dispose();
                }
                catch
                {
                    //ignored
                }
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
