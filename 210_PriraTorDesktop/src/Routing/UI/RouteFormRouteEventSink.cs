using System;
using PriraTor.Desktop.Routing.UI.WinForms;
using PriraTor.IO;
using PriraTor.Server.Events;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Routing.UI;

/// <summary>
/// Propagates route events on the main thread to a <see cref="Route_Form"/>.
/// </summary>
internal sealed class RouteFormRouteEventSink : IRoutingEventSubscriber
{
    /// <summary>
    /// Only these extensions get a preview image; every other file clears the preview.
    /// </summary>
    private static readonly string[] SUPPORTED_FILE_EXTENSIONS = { ".tif", ".tiff" };

    private readonly Route_Form _routeForm;
    private readonly ILogger _logger;

    /// <summary>
    /// Starts a new instance of <see cref="RouteFormRouteEventSink"/>.
    /// </summary>
    /// <param name="route_form">
    /// The form to receive updates. We don't dispose it here.
    /// </param>
    internal RouteFormRouteEventSink(Route_Form route_form, ILogger logger)
    {
        _routeForm = route_form ?? throw new ArgumentNullException(nameof(route_form));
        _logger = logger;
    }

    public void EventReceived(IRoutingEvent message)
    {
        try // Not sure if this is necessary, we want to ignore if the form was closed already.
        {
            switch (message)
            {
                // Batch start and finish are handled synchronously and never marshalled to the UI
                // thread, so the flag is set before any later event for that batch is queued.
                case StartBatchEvent _:
                    // Set this on the background thread before sending on, because the preview image
                    // occurs on background thread and needs to know if batch processing is still ongoing.
                    _routeForm.BatchIsProcessing = true;
                    break;
                case FinishBatchEvent _:
                    // Set this on the background thread before sending on, because the preview image
                    // occurs on background thread and needs to know if batch processing is still ongoing.
                    _routeForm.BatchIsProcessing = false;
                    break;
                default:
                    // BeginInvoke() does not throw an ObjectDisposed exception because either
                    // - the form is not being disposed
                    // - or the form is already disposed so the delegate is never called
                    _routeForm.BeginInvoke(() => ProcessEvent(message));
                    break;
            }
        }
        catch (ObjectDisposedException) { } // Thrown by 'form.IsDisposed' but try/catch works the same as BeginInvoke() above
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Runs on the UI thread through BeginInvoke; unknown event types are ignored, and exceptions
    /// are logged rather than thrown into the message loop.
    /// </summary>
    private void ProcessEvent(IRoutingEvent message)
    {
        try
        {
            switch (message)
            {
                case StartRouteEvent info:
                    OnStartRoute(info);
                    break;
                case StatusChangedEvent info:
                    OnStatusChanged(info);
                    break;
                case PollingCountdownEvent info:
                    OnPollingCountdown(info);
                    break;
                case StartDocumentEvent info:
                    OnStartDocument(info);
                    break;
                case RuleTextChangedEvent info:
                    OnRuleTextChanged(info);
                    break;
                case StartRuleEvent info:
                    OnStartRule(info);
                    break;
                case FinishRuleEvent info:
                    OnFinishRule(info);
                    break;
                case FinishDocumentEvent info:
                    OnFinishDocument(info);
                    break;
                case ScheduleInfoChangedEvent info:
                    OnScheduleInfoChanged(info);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    public void OnStartRoute(StartRouteEvent event_info)
    {
        _routeForm.SetRouteName(event_info.RouteName);
    }

    public void OnStatusChanged(StatusChangedEvent event_info)
    {
        _routeForm.SetJobStatus(event_info.StatusText);
    }

    public void OnPollingCountdown(PollingCountdownEvent event_info)
    {
        // The countdown shares the status label, so the next status change overwrites it.
        _routeForm.SetJobStatus($"Waiting..{event_info.SecondsRemaining} seconds");
    }

    public void OnScheduleInfoChanged(ScheduleInfoChangedEvent event_info)
    {
        _routeForm.SetScheduleInfo(event_info.Text, event_info.UsesScheduling);
    }

    public void OnStartDocument(StartDocumentEvent event_info)
    {
        // Document events arriving when no batch is active are dropped, so the labels and preview
        // keep their last values.
        if (!_routeForm.BatchIsProcessing) { return; }

        // Clears the fields from the previous document before the next rule fills them in.
        _routeForm.SetFileName(string.Empty);
        _routeForm.SetMatchLabel(string.Empty);
        _routeForm.SetMatchValue(string.Empty);
        _routeForm.SetOcrText(string.Empty);

        if (event_info.PageReference.Path.FileHasExtension(SUPPORTED_FILE_EXTENSIONS))
        {
            _routeForm.LoadPreviewImage(event_info.PageReference);
        }
        else
        {
            _routeForm.ClearPreviewImage();
        }
    }

    public void OnRuleTextChanged(RuleTextChangedEvent event_info)
    {
        _routeForm.SetOcrText(event_info.MatchedText);
    }

    public void OnStartRule(StartRuleEvent event_info)
    {
        _routeForm.SetFileName(event_info.TargetFileName);
        _routeForm.SetMatchLabel(event_info.RuleAction);
        _routeForm.SetMatchValue(event_info.RuleName);
    }

    public void OnFinishRule(FinishRuleEvent event_info)
    {
        _routeForm.SetMatchLabel(event_info.RuleAction);
    }

    public void OnFinishDocument(FinishDocumentEvent event_info)
    {
        _routeForm.UpdateDocumentCount(event_info.RoutedDocumentCount);
    }
}
