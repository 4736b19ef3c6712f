/*
 * Holds one shared Subscription built from a primary key and a secondary key.
 */
using Blackbaud.AccountsPayableApis;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

internal static class SkyApiSubscription
{
    public static Subscription Instance { get; } = new(
        "YOUR_PRIMARY_SUBSCRIPTION_KEY",
        "YOUR_SECONDARY_SUBSCRIPTION_KEY"
    );
}
