/*
 * Response shapes from the payment middleware: one for getting a merchant session and one for
 * processing a card.
 */
namespace PriraTor.WebApps.Web.Models.Fields.Payments
{
    public class MwMiddlewareGetSessionResponse
    {
        public string ResponseCode { get; set; }

        public string ResponseMessage { get; set; }

        public string MerchantSession { get; set; }
    }

    /// <summary>
    /// ResponseCode is an int here but a string in the session response, so the two are not parsed
    /// the same way.
    /// </summary>
    public class MwMiddlewareProcessCardResponse
    {
        public int ResponseCode { get; set; }

        public string ResponseMessage { get; set; }

        public string DigitalWalletToken { get; set; }

        public string Method { get; set; }

        /// <summary>
        /// Amount, currency and product are kept as strings, exactly as received.
        /// </summary>
        public string TransactionAmount { get; set; }

        public string TransactionCurrency { get; set; }

        public string TransactionProduct { get; set; }
    }
}
