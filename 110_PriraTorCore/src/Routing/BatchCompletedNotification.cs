/*
 * Empty notification that BatchCompletedHandler receives when a batch completes.
 */
using MediatR;

namespace PriraTor.Core.Routing;

internal class BatchCompletedNotification : INotification
{
}
