/*
 * Declares the numeric enums the TWAIN SDK uses for capabilities, condition codes, pixel types,
 * transfer modes and output formats. Several of them give a TWAIN-style name and a friendlier
 * alias the same value, so both spellings compare equal.
 */
namespace Drarivan.TwainProSdk
{
	public enum AdvancedCapability
	{
		None = 0,
	}

	/// <summary>
	/// Values run from 0 to 30, all below 100, the point from which
	/// CapabilityContainer.IsUsingAdvancedCap reports advanced capabilities. Passing a member to a
	/// container's Enum constructor stores this number.
	/// </summary>
	public enum Capability
	{
		CapXferCount = 0,
		IcapPixelType = 1,
		IcapUnits = 2,
		CapFeederEnabled = 3,
		CapFeederLoaded = 4,
		CapAutoFeed = 5,
		CapClearPage = 6,
		CapFeedPage = 7,
		CapIndicators = 8,
		CapPaperDetectable = 9,
		CapUIControllable = 10,
		CapDeviceOnline = 11,
		CapAutoScan = 12,
		CapDuplex = 13,
		CapDuplexEnabled = 14,
		IcapAutoBright = 15,
		IcapBrightness = 16,
		IcapContrast = 17,
		IcapGamma = 18,
		IcapLampstate = 19,
		IcapPhysicalWidth = 20,
		IcapPhysicalHeight = 21,
		IcapXNativeResolution = 22,
		IcapYNativeResolution = 23,
		IcapXResolution = 24,
		IcapYResolution = 25,
		IcapRotation = 26,
		IcapSupportedSizes = 27,
		IcapXScaling = 28,
		IcapYScaling = 29,
		IcapBitDepth = 30,
	}

	/// <summary>
	/// The TWCC_ members come first, then a second set of plain-named members with their own
	/// numbers. So TWCC_PAPERJAM (18) and PaperJam (33) are different values and do not compare
	/// equal.
	/// </summary>
	public enum ConditionCode
	{
		TWCC_SUCCESS = 0,
		TWCC_BUMMER = 1,
		TWCC_LOWMEMORY = 2,
		TWCC_NODS = 3,
		TWCC_MAXCONNECTIONS = 4,
		TWCC_OPERATIONERROR = 5,
		TWCC_BADCAP = 6,
		TWCC_BADPROTOCOL = 7,
		TWCC_BADVALUE = 8,
		TWCC_SEQERROR = 9,
		TWCC_BADDEST = 10,
		TWCC_CAPUNSUPPORTED = 11,
		TWCC_CAPBADOPERATION = 12,
		TWCC_CAPSEQERROR = 13,
		TWCC_FILEPROTECTED = 14,
		TWCC_FILEEXISTS = 15,
		TWCC_FILENOTFOUND = 16,
		TWCC_DIRNOTEMPTY = 17,
		TWCC_PAPERJAM = 18,
		TWCC_PAPERDOUBLEFEED = 19,
		TWCC_FILEWRITEERROR = 20,
		TWCC_OFFLINE = 21,
		TWCC_COVEROPEN = 22,
		TWCC_IMAGECORRUPT = 23,
		TWCC_SENSORTIMEOUT = 24,
		TWCC_IMAGELIGHT = 25,
		TWCC_IMAGEDARK = 26,
		NoDataSource = 27,
		CheckDeviceOnline = 28,
		SequenceError = 29,
		OperationError = 30,
		/// <summary>
		/// This is a member named ToString with value 31. Calling ToString() on a ConditionCode
		/// value still runs the method.
		/// </summary>
		ToString = 31,
		PaperDoubleFeed = 32,
		PaperJam = 33,
	}

	public enum DataSourceManagerVersion
	{
		None = 0,
		Version19 = 1,
		Default = 2,
		Version10 = 3,
		Version20 = 4,
		Version1 = 5,
	}

	public enum EncodeModeCompression
	{
		AutoDetect = 0,
	}

	public enum ErrorLevel
	{
		Advanced = 0,
	}

	public enum EvaluationMode
	{
		Automatic = 0,
		Timeout = 1,
	}

	public enum ExtendedImageInfo
	{
		TWEI_MAGDATA = 0,
	}

	public enum FileOrganizationCompression
	{
		Default = 0,
	}

	public enum Filter
	{
		Optimal = 0,
	}

	public enum PdfCompression
	{
		Default = 0,
		NoCompression = 1,
	}

	/// <summary>Pixel types valued as TWAIN numbers them (ICAP_PIXELTYPE).</summary>
	public enum PixelType
	{
		TWPT_BW = 0,
		TWPT_GRAY = 1,
		TWPT_RGB = 2,
		TWPT_PALETTE = 3,
		/// <summary>
		/// Each alias shares its number with a TWPT_ member: BlackWhite, Bitone and TWPT_BW are all
		/// 0. ToString on such a value may return any of the names that share it.
		/// </summary>
		BlackWhite = TWPT_BW,
		Bitone = TWPT_BW,
		Grayscale = TWPT_GRAY,
		Rgb = TWPT_RGB,
		Colors = TWPT_RGB,
	}

	public enum ScannedImageCompression
	{
		None = 0,
	}

	public enum ScannedImageFormat
	{
		Default = 0,
		Tiff = 1,
		Bmp = 2,
		Jpeg = 3,
		Pic = 4,
		Pdf = 5,
		Png = 6,
	}

	public enum SubSampling
	{
		SubSampling411 = 0,
	}

	public enum TiffCompression
	{
		NoCompression = 0,
		JPEG6 = 1,
		JPEG7 = 2,
	}

	/// <summary>Transfer modes valued as TWAIN numbers them (ICAP_XFERMECH).</summary>
	public enum TransferMode
	{
		TWSX_NATIVE = 0,
		TWSX_FILE = 1,
		TWSX_MEMORY = 2,
		/// <summary>
		/// As in PixelType, each alias equals its TWSX_ member: File is 1 and Memory is 2.
		/// </summary>
		TwsxNative = TWSX_NATIVE,
		File = TWSX_FILE,
		Memory = TWSX_MEMORY,
	}

}
