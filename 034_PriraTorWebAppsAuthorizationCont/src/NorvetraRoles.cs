/*
 * Declares role URIs as constants, plus a read-only map from role URI to a short role name.
 */
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.Authorization.Contracts;

public static class NorvetraRoles
{
    public const string Administrator = "http://norvetra.prirator.com.au/security/roles/administrator";
    public const string AdministratorServiceKey = "http://norvetra.prirator.com.au/security/roles/administratorServiceKey";
    public const string AdministratorEditOwner = "http://norvetra.prirator.com.au/security/roles/administratorEditOwner";

    /// <summary>
    /// Only two roles have entries, so a lookup for any other key, AdministratorServiceKey
    /// included, finds nothing. The read-only wrapper rejects writes.
    /// </summary>
    public static IReadOnlyDictionary<string, string> Map { get; } =
        new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
            { [Administrator] = "Administrator", [AdministratorEditOwner] = "AdministratorEditOwner" });
}
