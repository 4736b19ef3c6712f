/*
 * One predictive search suggestion, copied field by field from a GeoscapeAddress by
 * ProcessStrategy.
 */
using PriraTor.WebApps.ExternalApi.Operations;

namespace PriraTor.WebApps.ExternalApi.CalbeTra;

public class GeoscapeEndpointRecord : EndpointRecord
{
	public string Id { get; set; } = "";
	public string Address { get; set; } = "";
	public string Rank { get; set; } = "";
}
