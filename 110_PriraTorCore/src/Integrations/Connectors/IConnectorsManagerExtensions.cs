/*
 * Adds lookup and filtering helpers that treat a connectors manager as an enumerable of connector
 * adapters. Id and display-name matches ignore case using the invariant culture, and a null or
 * empty key finds nothing. Every Filtered helper builds on ConnectorsFiltered, which asks each
 * connector whether it matches the filter. The array variants materialise those lazy sequences.
 */
using PriraTor.Integrations.Connectors.Client;

namespace PriraTor.Core.Integrations.Connectors;

public static class IConnectorsManagerExtensions
{
    public static bool ContainsName(this IConnectorsManager connectors_manager, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        return connectors_manager.Any(connector => string.Equals(connector.DisplayName, name, StringComparison.InvariantCultureIgnoreCase));
    }

    public static IConnectorAdapter? ItemById(this IConnectorsManager connectors_manager, string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        // FirstOrDefault returns the first match. If two ids differ only in case, the one
        // enumerated earlier wins.
        return connectors_manager.FirstOrDefault(connector => string.Equals(connector.Id, id, StringComparison.InvariantCultureIgnoreCase));
    }

    public static IConnectorAdapter? ItemByName(this IConnectorsManager connectors_manager, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        return connectors_manager.FirstOrDefault(connector => string.Equals(connector.DisplayName, name, StringComparison.InvariantCultureIgnoreCase));
    }

    public static string IdFromName(this IConnectorsManager connectors_manager, string name)
    {
        // Gives an empty string rather than null when no connector has the name. The ?? also turns
        // a null Id into an empty string.
        return connectors_manager.ItemByName(name)?.Id ?? string.Empty;
    }

    public static string NameFromId(this IConnectorsManager connectors_manager, string id)
    {
        return connectors_manager.ItemById(id)?.DisplayName ?? string.Empty;
    }

    /// <summary>
    /// The result is deferred: the filter is checked each time the sequence is enumerated, against
    /// the manager's contents at that moment.
    /// </summary>
    public static IEnumerable<IConnectorAdapter> ConnectorsFiltered(this IConnectorsManager connectors_manager, ConnectorFilters filter)
    {
        return connectors_manager.Where(connector => connector.MatchesFilter(filter));
    }

    public static bool IdExistsFiltered(this IConnectorsManager connectors_manager, string id, ConnectorFilters filter)
    {
        // The id is looked up before the filter is tested, so an unknown or empty id returns false
        // without MatchesFilter being called.
        var connector = connectors_manager.ItemById(id);
        if (connector is null)
        {
            return false;
        }

        return connector.MatchesFilter(filter);
    }

    public static string[] ConnectorNamesFiltered(this IConnectorsManager connectors_manager, ConnectorFilters filter)
    {
        return connectors_manager.NamesFiltered(filter).ToArray();
    }

    public static IEnumerable<string> NamesFiltered(this IConnectorsManager connectors_manager, ConnectorFilters filter)
    {
        return connectors_manager.ConnectorsFiltered(filter).Select(connector => connector.DisplayName);
    }

    public static string[] ConnectorIdsFiltered(this IConnectorsManager connectors_manager, ConnectorFilters filter)
    {
        return connectors_manager.IdsFiltered(filter).ToArray();
    }

    public static IEnumerable<string> IdsFiltered(this IConnectorsManager connectors_manager, ConnectorFilters filter)
    {
        return connectors_manager.ConnectorsFiltered(filter).Select(connector => connector.Id);
    }
}
