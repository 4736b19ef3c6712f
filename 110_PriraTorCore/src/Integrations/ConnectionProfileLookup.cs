/*
 * Finds a connection profile by uid and, if it is a connector alias, follows the alias one step to
 * its target through the same collection.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Integrations;

public class ConnectionProfileLookup
{
    private readonly PrimaryConfigurationCollection<ConnectionProfileConfiguration> _connectionProfiles;

    public ConnectionProfileLookup(PrimaryConfigurationCollection<ConnectionProfileConfiguration> connection_profiles)
    {
        _connectionProfiles = connection_profiles;
    }

    /// <summary>
    /// Returns null when the uid is unknown, when an alias has an empty AliasOf, or when the alias
    /// target is not found. A non-alias profile is returned as is, and the alias target is not
    /// checked for being an alias itself.
    /// </summary>
    public ConnectionProfileConfiguration FindAndResolveAlias(string uid)
    {
        ConnectionProfileConfiguration connection_profile = _connectionProfiles.ItemOrNullByUid(uid);

        if (connection_profile == null)
        {
            return null;
        }

        if (connection_profile.Type != ConnectionTypes.ConnectorAlias)
        {
            return connection_profile;
        }

        if (!connection_profile.AliasOf.IsEmpty)
        {
            return _connectionProfiles.ItemOrNullByNamedReference(connection_profile.AliasOf);
        }

        return null;
    }
}
