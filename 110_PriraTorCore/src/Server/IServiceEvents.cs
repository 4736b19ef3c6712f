/*
 * Callbacks an implementer receives when the service starts and when it stops.
 */
namespace PriraTor.Core.Server;

public interface IServiceEvents
{
    void OnStart();
    void OnStop();
}
