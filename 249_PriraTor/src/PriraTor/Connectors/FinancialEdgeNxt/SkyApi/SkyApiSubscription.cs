/*
 * Holds the single primary and secondary SKY API subscription pair that Connector.Load passes to
 * the HTTP client factory.
 */
using Blackbaud.AccountsPayableApis;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

internal static class SkyApiSubscription
{
  public static Subscription Instance { get; } = new(
    "<sky-api-primary-subscription-key>",
    "<sky-api-secondary-subscription-key>");
}
