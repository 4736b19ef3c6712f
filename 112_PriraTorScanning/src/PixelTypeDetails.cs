/*
 * Flags whether a pixel type is supported and which tone adjustments it allows.
 */
using Microsoft.Extensions.Logging;



namespace PriraTor.Scanning;



public class PixelTypeDetails
{
	public bool IsSupported { get; set; }


	public bool SupportsBrightness { get; set; }


	public bool SupportsContrast { get; set; }


	public bool SupportsThreshold { get; set; }
}
