/*
 * Mutable description of a scanner's status and features: one pixel-type detail object each for
 * bitonal, grayscale and colour, created with the instance and not replaceable, plus a list of
 * halftones.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;



namespace PriraTor.Scanning;



public class ScannerDetails
{

	public string ScannerName { get; set; } = string.Empty;
	
	public bool IsOnline
	{
		get; 
		set;
	}

	
	public bool HasFeeder
	{
		get; 
		set;
	}


	public bool SupportsDuplex
	{
		get; 
		set;
	}


	public PixelTypeDetails BitonalDetails { get; } = new PixelTypeDetails();

	public PixelTypeDetails GrayscaleDetails { get; } = new PixelTypeDetails();

	public PixelTypeDetails ColourDetails { get; } = new PixelTypeDetails();


	public bool SupportsAutoColour { get; set; }


	public bool SupportsAutoGrayscale { get; set; }


	public bool SupportsHalftones { get; set; }


	public List<HalftoneDetails> Halftones { get; } = [];
}
