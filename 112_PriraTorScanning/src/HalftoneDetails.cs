/*
 * Describes one named halftone and whether brightness, contrast and threshold adjustments apply to
 * it.
 */
using Microsoft.Extensions.Logging;



namespace PriraTor.Scanning;



public class HalftoneDetails
{
	public required string HalftoneName
	{
		get;
		init;
	}

	public bool SupportsBrightness { get; set; }


	public bool SupportsContrast { get; set; }


	public bool SupportsThreshold { get; set; }
}
