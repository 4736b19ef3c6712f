/*
 * Exposes one compile-time constant client identifier for shared use.
 */
namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi
{
    static class AppRegistration
    {
        public const string ClientId = "YOUR-SKY-API-CLIENT-ID";
    }
}
