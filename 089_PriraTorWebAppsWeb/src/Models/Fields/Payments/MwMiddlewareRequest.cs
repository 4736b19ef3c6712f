/*
 * One request shape for the payment middleware, covering the target endpoint and method, the
 * access token, merchant validation details, the transaction, the wallet token and the customer's
 * contact details. Every member is a string, including TransactionAmount, so any number formatting
 * happens before a value is set here.
 */
namespace PriraTor.WebApps.Web.Models.Fields.Payments
{
    public class MwMiddlewareRequest
    {
        public string Method { get; set; }

        public string Endpoint { get; set; }

        public string AccessToken { get; set; }

        public string ValidationUrl { get; set; }

        public string DomainName { get; set; }

        public string TransactionAmount { get; set; }

        public string TransactionCurrency { get; set; }

        public string TransactionProduct { get; set; }

        public string DigitalWalletToken { get; set; }

        public string CustomerName { get; set; }

        public string CustomerCountry { get; set; }

        public string CustomerState { get; set; }

        public string CustomerCity { get; set; }

        public string CustomerAddress { get; set; }

        public string CustomerPostCode { get; set; }

        public string CustomerPhone { get; set; }
    }
}
