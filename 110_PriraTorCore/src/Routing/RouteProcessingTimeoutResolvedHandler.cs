/*
 * Reports the end of a timeout announced earlier by logging at information level and emailing a
 * message. The message names the document when one is attached and otherwise only the route.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing;

internal class RouteProcessingTimeoutResolvedHandler : INotificationHandler<RouteProcessingTimeoutResolvedNotification>
{
    private readonly IRouteNotificationEmail _email;
    private readonly ILogger _logger;

    public RouteProcessingTimeoutResolvedHandler(IRouteNotificationEmail email, ILogger logger)
    {
        _email = email;
        _logger = logger;
    }

    public Task Handle(RouteProcessingTimeoutResolvedNotification notification, CancellationToken cancellationToken)
    {
        // A missing document gives an empty name and so the route-only message.
        var document_name = notification.SourceDocument?.SourceDetails.OriginalFileName ?? string.Empty;
        // Unlike the timeout handler, this uses the elapsed time, truncated to whole minutes:
        // 179999 ms reports 2 minutes.
        var minutes = notification.ElapsedMilliseconds / 60000;
        var subject = $"Route '{notification.RouteName}' Timeout Resolved Notification";
        string message;

        if (!string.IsNullOrEmpty(document_name))
        {
            _logger.LogInformation(
                "Processing of the document '{document:l}' for route '{route:l}' has completed after running for {period} minutes (event {id})",
                document_name, notification.RouteName, minutes, notification.EventId);

            message =
                $"Processing of the document '{document_name}' for route '{notification.RouteName}' has completed after running for {minutes} minutes (event {notification.EventId})";
        }
        else
        {
            _logger.LogInformation(
                "Processing of the route '{route:l}' has completed after running for {period} minutes (event {id})",
                notification.RouteName, minutes, notification.EventId);

            message =
                $"Processing of the route '{notification.RouteName}' has completed after running for {minutes} minutes (event {notification.EventId})";
        }

        // Any failure Result from the send is ignored and a completed task is returned.
        _email.Send(subject, message);


        return Task.CompletedTask;
    }
}
