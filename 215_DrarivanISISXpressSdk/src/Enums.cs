/*
 * Numbered choices for the scanning SDK: value data types, error level, evaluation behaviour, TIFF
 * output types, scan setting and setup options, each starting at 0.
 */
namespace Drarivan.ISISXpressSdk
{
	public enum DataTypeInfo
	{
		ListLong = 0,
		ListRational = 1,
		ListString = 2,
		RangeLong = 3,
		RangeRational = 4,
		Long = 5,
	}

	public enum ErrorLevelInfo
	{
		VerboseDebug = 0,
	}

	public enum EvaluationChoice
	{
		TrialDialog = 0,
		Timeout = 1,
	}

	public enum FileTypeInfo
	{
		OutputTiffTif = 0,
		OutputTiffNoCompression = 1,
		OutputTiffLzw = 2,
		OutputTiffJpeg = 3,
	}

	public enum ScanSettingInfo
	{
		None = 0,
	}

	public enum SetupOptions
	{
		All = 0,
		Sheetfeeder = 1,
	}

}
