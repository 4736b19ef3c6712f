/*
 * Supplies the fixed primary and secondary subscription keys that Connector pairs with each OAuth
 * session.
 */
using PriraTor.Blackbaud.PaymentsApi;

namespace PriraTor.Connectors.BlackbaudPayments
{
    internal class ApiSubscription : IApiSubscription
    {
        public string PrimaryKey => "<PRIMARY_SUBSCRIPTION_KEY>";

        public string SecondaryKey => "<SECONDARY_SUBSCRIPTION_KEY>";
    }
}
