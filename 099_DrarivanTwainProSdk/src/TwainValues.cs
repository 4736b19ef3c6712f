namespace Drarivan.TwainProSdk
{
	/// <summary>Colours a source can drop out, valued as TWAIN numbers its filter colours.</summary>
	public enum AdvancedCapabilityFilter
	{
		TWED_RED = 0,
		TWED_GREEN = 1,
		TWED_BLUE = 2,
		TWED_NONE = 3,
		TWED_WHITE = 4,
		TWED_CYAN = 5,
		TWED_MAGENTA = 6,
		TWED_YELLOW = 7,
		TWED_BLACK = 8
	}

	/// <summary>Paper sizes a source supports, valued as TWAIN numbers them (ICAP_SUPPORTEDSIZES).</summary>
	public enum SupportedSizes
	{
		TWSS_NONE = 0,
		kTWSSNone = TWSS_NONE,
		kTWSSA4 = 1,
		kTWSSA3 = 11
	}

	/// <summary>How a source reduces depth to one bit, valued as TWAIN numbers it (ICAP_BITDEPTHREDUCTION).</summary>
	public enum BitDepthReduction
	{
		Threshold = 0,
		HalfTone = 1,
		CustHalftone = 2,
		Diffusion = 3
	}

	/// <summary>TWAIN values of a source's capabilities that 112 reads back, here the duplex kinds (CAP_DUPLEX).</summary>
	public enum CapabilityConstants
	{
		TWDX_NONE = 0,
		TWDX_1PASSDUPLEX = 1,
		TWDX_2PASSDUPLEX = 2
	}
}
