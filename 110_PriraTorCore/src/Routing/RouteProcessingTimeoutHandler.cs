/*
 * Turns a route timeout notification into a warning log entry and an email. Both are worded around
 * the document when one is attached and around the route otherwise.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing;

internal class RouteProcessingTimeoutHandler : INotificationHandler<RouteProcessingTimeoutNotification>
{
    private readonly IRouteNotificationEmail _email;
    private readonly ILogger _logger;

    public RouteProcessingTimeoutHandler(IRouteNotificationEmail email, ILogger logger)
    {
        _email = email;
        _logger = logger;
    }

    public Task Handle(RouteProcessingTimeoutNotification notification, CancellationToken cancellationToken)
    {
        // A null SourceDocument yields an empty name, which selects the route-only wording below.
        var document_name = notification.SourceDocument?.SourceDetails.OriginalFileName ?? string.Empty;
        // Whole minutes of the configured limit, truncated by long division: a limit of 150000 ms
        // reports 2 minutes, and anything under 60000 ms reports 0.
        var minutes = notification.LimitMilliseconds / 60000;
        var subject = $"Route '{notification.RouteName}' Timeout Active Notification";
        string message;

        if (!string.IsNullOrEmpty(document_name))
        {
            _logger.LogWarning(
                "Processing of the document '{document:l}' for route '{route:l}' has been running for longer than the current timeout limit of {limit} minutes (event {id})",
                document_name, notification.RouteName, minutes, notification.EventId);

            message =
                $"Processing of the document '{document_name}' for route '{notification.RouteName}' has been running for longer than the current timeout limit of {minutes} minutes (event {notification.EventId})";
        }
        else
        {
            _logger.LogWarning(
                "Processing of the route '{route:l}' has been running for longer than the current timeout limit of {limit} minutes (event {id})",
                notification.RouteName, minutes, notification.EventId);

            message =
                $"Processing of the route '{notification.RouteName}' has been running for longer than the current timeout limit of {minutes} minutes (event {notification.EventId})";
        }

        // The send Result is discarded and the handler completes synchronously, so a failed Result
        // is not passed back to the publisher.
        _email.Send(subject, message);


        return Task.CompletedTask;
    }
}
