/*
 * Contract for signalling that a background service has failed; it takes no arguments.
 */
namespace PriraTor.Core.Server;

public interface INotifyBackgroundServiceFailure
{
    void Notify();
}
