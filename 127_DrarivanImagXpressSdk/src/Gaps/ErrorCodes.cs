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
