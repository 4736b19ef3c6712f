/*
 * Declares shared error code strings and the minimal contract, a settable Name and Meta, that
 * primary objects implement.
 */
namespace PriraTor.AuthorityServer.Contracts
{
	public static class ErrorCodes
	{
		public const string DuplicateKey = "DUPLICATE_KEY";
		public const string ConcurrentModification = "CONCURRENT_MODIFICATION";
	}

	public interface IPrimaryObject
	{
		string Name { get; set; }
		PrimaryMetaSettings Meta { get; set; }
	}
}
