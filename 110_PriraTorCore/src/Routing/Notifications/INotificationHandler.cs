// Written for the build (not shipped): a routing event sink (NotificationHandlerFactory makes them; the
// route loop and error tracker hand each abort to it).
namespace PriraTor.Core.Routing.Notifications;

public interface INotificationHandler<in TNotification>
{
    void Handle(TNotification notification);
}
