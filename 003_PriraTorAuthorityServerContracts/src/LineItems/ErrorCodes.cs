/*
 * String constants naming two error conditions: duplicate keys and concurrent modifications.
 */
namespace PriraTor.AuthorityServer.Contracts.LineItems
{
    public static class ErrorCodes
    {
        public const string DuplicateKey = "DUPLICATE_KEY";
        public const string ConcurrentModification = "CONCURRENT_MODIFICATION";
    }
}
