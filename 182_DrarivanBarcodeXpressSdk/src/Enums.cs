/*
 * Seven enums: six declare only a zero member, while EvaluationMode has three members numbered 0,
 * 1 and 2.
 */
namespace Drarivan.BarcodeXpressSdk
{
	public enum AustralianPostCustomDecodeType
	{
		None = 0,
	}

	public enum BarcodeStatus
	{
		Status_OK = 0,
	}

	public enum ErrorLevelInfo
	{
		None = 0,
	}

	public enum EvaluationMode
	{
		TrialDialog = 0,
		Timeout = 1,
		Watermark = 2,
	}

	public enum InkColorInfo
	{
		None = 0,
	}

	public enum ModeTransitionType
	{
		None = 0,
	}

	public enum OrientationInfo
	{
		None = 0,
	}

}
