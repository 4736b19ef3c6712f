using System.Collections.Generic;

/// <summary>
/// Represents the result of geoscape address search which has a successful result.
/// </summary>
public class GeoscapeResult
{
	/// <summary>
	/// Deserialized from the search response. The loop over it throws if the property is absent,
	/// because it is then null.
	/// </summary>
	public List<GeoscapeAddress> Suggest { get; set; }
}

public class GeoscapeAddress
{
	/// <summary>
	/// Text, Id and Rank are copied one-for-one into a GeoscapeEndpointRecord for each suggestion.
	/// </summary>
	public string Address { get; set; }
	public string Id { get; set; }
	public string Rank { get; set; }
}
