using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// The context handed to a connector and its actions: its logger and the services the host
    /// registered for it.
    /// </summary>
    public interface IContext
    {
        ILogger Logger { get; }

        T GetService<T>();
    }
}
