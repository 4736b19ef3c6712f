/*
 * Defines five approval status strings and an array that holds all of them.
 */
namespace PriraTor.Connectors.TalnoRel.Common
{
    internal static class ApprovalStatus
    {
        public const string Approved = "Approved";
        public const string Disputed = "Disputed";
        public const string NotApproved = "Not Approved";
        public const string Pending = "Pending";
        public const string UnderReview = "Under Review";

        /// <summary>
        /// The array is built again on every access, so a caller that changes it does not affect
        /// other callers.
        /// </summary>
        public static string[] All => [Approved, Disputed, NotApproved, Pending, UnderReview];
    }
}
