/*
 * Declares a lookup that produces a DbQueryResult for a given discovery profile.
 */
using PriraTor.Configuration.Models;
using PriraTor.Data;


namespace PriraTor.Discovery.Abstractions;

public interface ISearchTermsDataSourceLookup
{
    DbQueryResult Lookup(DiscoveryProfileConfiguration discovery_profile);
}
