/*
 * Flat record returned for one looked-up address, filled by ProcessStrategy from
 * GeoscapeAddressAPIRecord; Street holds the formatted address up to its first comma.
 */
using PriraTor.WebApps.ExternalApi.Operations;

namespace PriraTor.WebApps.ExternalApi.CalbeTra;

public class GeoscapeAddressRecord : EndpointRecord
{
	public string Id { get; set; }
	public string FormattedAddress { get; set; }
	public string Street { get; set; }
	public string LocalityName { get; set; }
	public string Postcode { get; set; }
	public string StateTerritory { get; set; }
	public string LocalGovernmentArea { get; set; }
}
