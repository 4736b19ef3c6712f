/*
 * Mirrors the JSON returned by a single-address lookup, with property names matching its keys so
 * Newtonsoft can bind them. ProcessStrategy deserializes it and copies a subset into a flat
 * GeoscapeAddressRecord.
 */
namespace PriraTor.WebApps.ExternalApi.CalbeTra;

public class GeoscapeAddressAPIRecord
{
	// "PSMA address response properties of geocode addresses"
	public string addressId { get; set; } = "";
	/// <summary>
	/// Filled from the addressDetails object that the lookup URL requests through its include
	/// parameter.
	/// </summary>
	public GeoscapeAddressProperties addressDetails { get; set; }
	public GeoscapeLocalGovernmentArea localGovernmentArea { get; set; }
}

public class GeoscapeAddressProperties
{
	public string formattedAddress { get; set; }
	public string localityName { get; set; }
	public string postcode { get; set; }
	public string stateTerritory { get; set; }
	public string streetName { get; set; }
	public string streetType { get; set; }
	public string streetNumber1 { get; set; }
	public string complexUnitType { get; set; }
	public string complexUnitIdentifier { get; set; }
	public string complexLevelType { get; set; }
	public string complexLevelNumber { get; set; }
	public string siteName { get; set; }
}

public class GeoscapeLocalGovernmentArea
{
	public string lgaName { get; set; }
	public string lgaPid { get; set; }
}
