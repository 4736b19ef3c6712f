/*
 * Fixed text values for the account types a direct debit account can have.
 */
namespace PriraTor.Connectors.BlackbaudPayments.Client.Actions
{
    internal static class DirectDebitAccountTypes
    {
        public const string CHECKING = "Checking";
        public const string SAVINGS = "Savings";
        public const string CORPORATE_CHECKING = "CorporateChecking";
        public const string CORPORATE_SAVINGS = "CorporateSavings";

        /// <summary>
        /// Holds the same four values, in alphabetical order rather than declaration order.
        /// </summary>
        public static readonly string[] ALL = { CHECKING, CORPORATE_CHECKING, CORPORATE_SAVINGS, SAVINGS };
    }
}
