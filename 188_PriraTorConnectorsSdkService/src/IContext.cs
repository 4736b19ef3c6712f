using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// The context handed to a service connector's actions: its logger and the services the host
    /// registered (IContextBase); service actions use nothing more of it.
    /// </summary>
    public interface IContext : IContextBase
    {
    }
}
