namespace PriraTor.WebApps.Connectors;

/// <summary>
/// The loaded connectors, by id.
/// </summary>
public interface IConnectorsManager : IEnumerable<Connector>
{
    int Count { get; }

    Connector this[string id] { get; }

    bool ContainsId(string id);
}
