using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// The context handed to a connector and its actions: its logger and the services the host
    /// registered for it (IContextBase).
    /// </summary>
    public interface IContext : IContextBase
    {
    }
}
