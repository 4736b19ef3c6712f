using System.Collections.Generic;

namespace PriraTor.Integrations.Connectors.Client
{
    /// <summary>
    /// A loaded client connector as the application sees it. Holds what the parts built so far
    /// call; the core's connector code adds to it as it is brought in.
    /// </summary>
    public interface IConnectorAdapter
    {
        string Id { get; }
        string DisplayName { get; }
    }

    /// <summary>
    /// The loaded client connectors, enumerable in load order and found by id.
    /// </summary>
    public interface IConnectorsManager : IEnumerable<IConnectorAdapter>
    {
        bool ContainsId(string connector_id);
    }
}
