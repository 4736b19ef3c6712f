/*
 * Holds one capability as a required identifier, an optional name and a mutable string value.
 */
using Microsoft.Extensions.Logging;



namespace PriraTor.Scanning;



public class CapabilityValue
{
	public required string Id
	{
		get;
		init;
	}

	public string Name
	{
		get;
		init;
	} = string.Empty;


	public string Value { get; set; } = string.Empty;
}
