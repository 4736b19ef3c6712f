using System;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Logging;
using PriraTor.Core.Routing;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Routing.UI.WinForms;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Routing.UI;

internal static class RoutingUIUtil
{
    /// <summary>
    /// The named form the job buttons use: a fast-track launch is the restricted mode, a keyboard-shortcut launch
    /// starts routing (in restricted mode).
    /// </summary>
    internal static void ShowRoutingForm(bool? fastTrack, bool isKeyboardShortcutLaunch, PriraTor.Core.Common.AppContext app_context, IWin32Window owner,
        IRouteTimeoutMonitor timeout_monitor, IMediator mediator, IEventNotifier event_notifier, ILogger logger)
        => ShowRoutingForm(fastTrack == true, isKeyboardShortcutLaunch, app_context, owner, timeout_monitor, mediator, event_notifier, logger);

    /// <summary>
    /// The named form the start-up route uses: localised is the restricted mode, auto release starts routing.
    /// </summary>
    internal static void ShowRoutingForm(bool localised, bool? auto_release, PriraTor.Core.Common.AppContext app_context, IWin32Window owner,
        IRouteTimeoutMonitor timeout_monitor, IMediator mediator, IEventNotifier event_notifier, ILogger logger)
        => ShowRoutingForm(localised, auto_release == true, app_context, owner, timeout_monitor, mediator, event_notifier, logger);

    /// <summary>
    /// Shows the route form.
    /// </summary>
    /// <param name="restricted_mode">
    /// If user authentication is enabled, does not prompt for a password;
    /// does not allow the user to select a different route or folder.
    /// </param>
    /// <param name="start_routing">If restricted_mode is <see langword="true"/>, begins routing immediately.</param>
    /// <param name="app_context">Context for route.</param>
    /// <param name="owner">Owner form.</param>
    /// <param name="event_notifier">Optional (can be <see langword="null"/>) event delegator to forward <see cref="PriraTor.Core.Common.Notifications.IEventInfo"/> messages to.</param>
    internal static void ShowRoutingForm(
        bool restricted_mode,
        bool start_routing,
        PriraTor.Core.Common.AppContext app_context,
        IWin32Window owner,
        IRouteTimeoutMonitor timeout_monitor,
        IMediator mediator,
        IEventNotifier event_notifier,
        ILogger logger
    )
    {
        try
        {
            // A second call while the lock is held does nothing, so only one route form can be
            // shown at a time.
            if (!ProcessingLock.Instance.IsLocked)
            {
                ProcessingLock.Instance.IsLocked = true;
                try
                {

                // Restricted mode skips the access prompt; if access is refused the form is not
                // shown but the lock is still released.
                if (restricted_mode || UserSession.Instance.ApplyForAccess(AccessTypes.Routing, app_context, owner, out _, logger))
                {
                    logger.LogInformation("Initialising Route Form");

                    try
                    {
                        using var route_form = new Route_Form(app_context, logger);

                        // We have two different DI contexts here.
                        // Inside the route forms constructor, we make the route forms
                        // service host available via DI.
                        var factory = new RouteFormServiceHostFactory(
                            app_context.Clone(),
                            timeout_monitor,
                            mediator,
                            event_notifier,
                            logger);

                        route_form.Initialise(factory);

                        // Call after Initialise because it relies on DI, but once invoked,
                        // the route form calls IHost.StopAsync() when it closes.
                        route_form.ShowDialog(owner, restricted_mode, start_routing);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError("{ex}", ex);
                    }
                }

                }
                finally
                {
                    // Reached after the form closes or after any exception, including one thrown by
                    // ApplyForAccess, so the lock is released in every case.
                    ProcessingLock.Instance.IsLocked = false;
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }
}
