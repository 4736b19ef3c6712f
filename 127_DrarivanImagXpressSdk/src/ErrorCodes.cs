namespace Drarivan.ImagXpressSdk.Exceptions
{
	/// <summary>Named engine error numbers that callers test an exception's Result against.</summary>
	public static class ImagXpressErrorCodes
	{
		/// <summary>Engine error 1031 (0x407): the document or page asked for does not exist.</summary>
		public const Result DocOrPageDoesNotExistError = (Result)1031;

		/// <summary>The engine found no feature (border, edge) to work on.</summary>
		public const Result NoFeatureFoundError = (Result)1032;
	}
}

namespace Drarivan.ImagXpressSdk
{
	/// <summary>The engine results the zone editor tests an exception's Result against.</summary>
	public static class ErrorCodes
	{
		/// <summary>The engine ran out of memory (the error handler's out-of-memory result).</summary>
		public const Result NoMemory = Result.ErrorOutOfMemory;

		/// <summary>There is no image to work on.</summary>
		public const Result NoImage = Result.ErrorNoImage;
	}
}
